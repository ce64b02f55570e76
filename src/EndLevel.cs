using UnityEngine;

public class EndLevel : MonoBehaviour {

	//set by Timer when the time runs out
	public static bool isOver;
	public GameObject endPanel;

	// Shows the level's end panel once the time is up
	void Update () {
		if (isOver) {
			isOver = false;
			endPanel.SetActive (true);
		}
	}
}
