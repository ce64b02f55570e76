/*
 * Reacts when an object named "Line" hits a resident. It fires score and sound events for the
 * player chosen by the layer and hides the resident's renderers. It then spawns a derezzed copy
 * whose pieces are pushed away from the contact point. Finally it runs a coroutine that shows a
 * floating penalty number and then destroys the resident.
 */
using UnityEngine;
using System.Collections;

public class Resident : Target
{
	private const int FONT_ZOOM_AMT = 6;

	public GameObject derezzed;
	private GameObject derezzedClone;
	public GameObject pointText;

	bool isDestroying = false;

	void OnCollisionEnter(Collision other) {
		if (other.gameObject.name == "Line" && !isDestroying) {
			// The flag is set before any other work, so further contacts during the destroy
			// animation are ignored.
			isDestroying = true;
			if(gameObject.layer == 11) //only play if active player is the resident
			{
					EventManager.TriggerEvent ("HitResident");
			}
			else
			{
					EventManager.TriggerEvent ("HitResident-Player2");
			}
			EventManager.TriggerEvent ("OuchieZap");
			StartCoroutine("HitResident");
			// Find our renderer
			Renderer targetRenderer = GetComponent<Renderer>();
			// The object must stay alive until HitResident finishes, so only its visuals are
			// switched off here.
			if (targetRenderer != null) {
				// Hide our target
				targetRenderer.enabled = false;
			} else {
				// Maybe we're looking at a parent, search through children
				for (int ix = 0; ix < transform.childCount; ix++) {
					GameObject child = transform.GetChild(ix).gameObject;
					Renderer childRenderer = child.GetComponent<Renderer>();
					if (childRenderer != null) {
						childRenderer.enabled = false;
					}
				}
			}
			if (derezzedClone == null) {
				derezzedClone = (GameObject)Instantiate(derezzed, transform.position, transform.rotation);
				derezzedClone.layer = gameObject.layer;
				for (int ix = 0; ix < derezzedClone.transform.childCount; ix++) {
					GameObject deChild = derezzedClone.transform.GetChild(ix).gameObject;
					deChild.layer = derezzedClone.layer;
					Rigidbody deBody = deChild.GetComponent<Rigidbody>();
					// Each piece gets an impulse of strength 5 that points from the first contact
					// point towards that piece.
					deBody.AddForce(NormalizedCollisionDir(other, deChild.transform, 5f), ForceMode.Impulse);
				}
			}
		}
	}

	IEnumerator HitResident() {
		GameObject pointScore = (GameObject)Instantiate(pointText, transform.position, Quaternion.identity);
		pointScore.layer = gameObject.layer;
		pointScore.transform.position = transform.position;
		TextMesh txtMesh = pointScore.GetComponent<TextMesh>();
		// With a multiplier of 2 the text reads "-20".
		txtMesh.text = "-" + (10*GameManager.instance.player1ScoreMultiplier).ToString ();
		int prevSize = txtMesh.fontSize;
		for (int i = 0; i < Resident.FONT_ZOOM_AMT; i++) {
			yield return new WaitForSeconds(0.02f);
			// The size grows by 2 per step, from +0 to +10. The second loop then steps from +12
			// down to +2. With the final 0.05 s pause, the whole animation takes about 0.29 s of
			// scaled time.
			txtMesh.fontSize = prevSize + (2 * (i));
		}
		for (int i = Resident.FONT_ZOOM_AMT; i > 0; i--) {
			yield return new WaitForSeconds(0.02f);
			txtMesh.fontSize = prevSize + (2 * (i));
		}
		yield return new WaitForSeconds(0.05f);
		Destroy(pointScore);
		// The resident is destroyed only here, after the penalty text has played.
		Destroy (gameObject);
	}
}
