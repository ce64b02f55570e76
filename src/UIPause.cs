//paused menu script

using UnityEngine;

public class UIPause : MonoBehaviour {
	
	public GameObject pausePanel;
	
	public bool isPaused = false;
	
	/// <summary>
	/// The panel starts hidden whatever its state in the scene, so isPaused and the panel agree
	/// from the first frame.
	/// </summary>
	void Awake(){
		isPaused = false;
		pausePanel.SetActive(isPaused);
	}
	
	
	void Update () {
		if(Input.GetButtonDown("Cancel")){
			SwitchPause();
		}
	}
	
	public void SwitchPause(){
		// The pause state is judged from timeScale, not isPaused. Any timeScale other than exactly
		// 1 is treated as paused.
		if (Time.timeScale == 1){
			//game is still playing, pause it!
			Time.timeScale = 0;
			isPaused = true;
		}
		else{
			//game is paused, resume it!
			Time.timeScale = 1;
			isPaused = false;
}
		pausePanel.SetActive(isPaused);
	}
}
