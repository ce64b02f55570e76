using UnityEngine;

public class MusicBox : MonoBehaviour {

	public string musicTitle;

	// Use this for initialization
	void Start () {
        // The title is read from the Music folder, so a title of "Theme" gives "Music/Theme".
        string path = "Music/" + musicTitle;
		GameManager.instance.startAudio (path);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
