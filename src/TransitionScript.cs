/*
 * Drives scene changes from menu canvases. A request sets up game state, asks the UI manager to
 * load the target scene after a delay, and plays the exit canvas's transition. The
 * transition-complete callback hides both canvases the first time it runs, then on every later
 * call notifies the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransitionScript : MonoBehaviour {

	public GameObject enterCanvas; 
	public GameObject exitCanvas;
	
	public UIManager uiManager;

	bool sceneLoaded;

	// Use this for initialization
	void Start () {
		sceneLoaded = false;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnTransitionStart(){
		Debug.Log("Start Started");
	}

	public void OnTransitionComplete(){
		// The first completion is taken as the entry transition finishing, so sceneLoaded makes
		// every later completion count as an exit transition.
		if (!sceneLoaded) {
			sceneLoaded = true;
			enterCanvas.SetActive (false); 
			exitCanvas.SetActive (false);
		} else {
			uiManager.transitionFinished ();
		}
	}

	public void transitionToScene(string scene){
		EMTransition emTransition = exitCanvas.GetComponent<EMTransition>();
		uiManager.loadDelayedScene (scene);
		exitCanvas.SetActive (true);
		emTransition.Play();
	}

	public void setStoryMode(){
		uiManager.setStoryMode ();
		transitionToScene ("AvatarSelectSingle");
	}

	public void setGameType(bool isMultiplayer){
		GameManager.instance.isMultiplayer = isMultiplayer;
		// Both player sessions are rebuilt with zero scores even for single player, replacing any
		// earlier sessions.
		GameManager.instance.player1GameSession = new GameSession ();
		GameManager.instance.player1GameSession.samurai = new Samurai ();
		GameManager.instance.player1GameSession.samurai.score = 0;
		GameManager.instance.player2GameSession = new GameSession ();
		GameManager.instance.player2GameSession.samurai = new Samurai ();
		GameManager.instance.player2GameSession.samurai.score = 0;
		GameManager.instance.isStoryMode = false;
		if (isMultiplayer) {
			GameManager.instance.isStoryMode = false;
			transitionToScene ("AvatarSelectMulti1");
		} else {
			GameManager.instance.isStoryMode = false;
			transitionToScene ("AvatarSelectSingle");
		}
	}
}
