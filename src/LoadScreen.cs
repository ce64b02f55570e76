using UnityEngine;

public class LoadScreen : MonoBehaviour {

	private static LoadScreen loadScreen;

	// The loading panel starts hidden
	void Awake () {
		loadScreen = this;
		gameObject.SetActive (false);
	}

	// Shows the scene's loading panel, if it has one
	public static void show () {
		if (loadScreen != null) {
			loadScreen.gameObject.SetActive (true);
		}
	}
}
