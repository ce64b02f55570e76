using UnityEngine;

public class ItemRotation : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 90 degrees per second about the z axis independent of frame rate; a full turn
		// takes four seconds.
		transform.Rotate(Vector3.forward * (-90.0f * Time.deltaTime));
	}
}
