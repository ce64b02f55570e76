/*
 * Base behaviour for thrown targets. When an object named "Line" hits a target, it fires the hit
 * event for the player set by its layer and destroys itself. Each frame it also checks its bounds
 * against the main camera's view, so targets that have left the view are removed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Target : MonoBehaviour
{
    [SerializeField]
	public Text scoreReference;
	public int pointValue;
	private GameObject[]derezzedBlocks;

	private Bounds watchedTargetBounds;
	private Camera cam;
	private Plane[] planes;
	private bool targetFirstSpotted;
	private float targetStartTime;

	bool isHit = false;

	// A plain target scores once for the player of its layer and is removed.
	void OnCollisionEnter(Collision other) {
		if (other.gameObject.name == "Line" && !isHit) {
			isHit = true;
			if (gameObject.layer == 11) {
				EventManager.TriggerEvent ("HitTarget");
			} else {
				EventManager.TriggerEvent ("HitTarget-Player2");
			}
			Destroy (gameObject);
		}
	}

	// Targets destroy themselves after 3 seconds
	IEnumerator DelayedDestroyTarget() {
		yield return new WaitForSeconds(3f);
		Destroy(gameObject);
	}

	void Start() {
		cam = Camera.main;
		// The planes are computed once, so later checks use the camera's position and angle as
		// they were at Start.
		planes = GeometryUtility.CalculateFrustumPlanes(cam);
		targetFirstSpotted = false;
		targetStartTime = Time.time;
	}

	void Update() {
		watchedTargetBounds = ParentOrFirstChildBounds(gameObject);
		if (TargetInCameraFrustum()) {
			targetFirstSpotted = true;
		}

		float dt = Time.time - targetStartTime; 
		// A target that has been seen, or is older than 3 s, is scheduled for removal once it is
		// outside the view. A target that starts off-screen gets 3 s to come into view.
		if (targetFirstSpotted || dt > 3.0f) {
			if (!TargetInCameraFrustum()) {
				StartCoroutine("DelayedDestroyTarget");
			}
		}
	}

  public Vector3 NormalizedCollisionDir(Collision collision, Transform target) {
    return NormalizedCollisionDir(collision, target, 1f);
  }

  public Vector3 NormalizedCollisionDir(Collision collision, Transform target, float scale) {
    // Example: a target at (3,4,0) with its contact at the origin and a scale of 5 gives
    // (0.6,0.8,0), scaled to (3,4,0).
    Vector3 impactDir = target.position - collision.contacts[0].point;
    impactDir = impactDir.normalized;
    impactDir = Vector3.Scale(impactDir, new Vector3(scale, scale, scale));
    return impactDir;
  }
	bool TargetInCameraFrustum() {
		return GeometryUtility.TestPlanesAABB(planes, watchedTargetBounds);
	}

	Bounds ParentOrFirstChildBounds(GameObject target) {
		Bounds outputBounds;
		if (target.transform.childCount > 0) {
			// This requires a Renderer on the first child, or a Collider on the target itself when
			// it has no children.
			outputBounds = target.transform.GetChild(0).GetComponent<Renderer>().bounds;
		} else {
			outputBounds = target.GetComponent<Collider>().bounds;
		}
		return outputBounds;
	}
}
