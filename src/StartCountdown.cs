/*
 * Shows a 3, 2, 1, GO! countdown on two texts while the game is frozen at a time scale of zero,
 * then hides the panel and restores normal time.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class StartCountdown : MonoBehaviour
{
	public Text txt;
	public Text txt2;
	public GameObject panel;

	private static bool startGame = false; 

	void Start()
	{
		startGame = true;
		panel.SetActive ( true );
		if(startGame == true)
		{
			StartCoroutine("CountDown");
		}
	}


	private IEnumerator CountDown()
	{
		// Scaled waits stop while the time scale is zero, which is why each pause uses
		// WaitForRealTime.
		Time.timeScale = 0f;
		txt.text = "3";
		txt2.text = "3";

		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
		txt.text = "2";
		txt2.text = "2";

		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
		txt.text = "1";
		txt2.text = "1";

		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
		txt.text = "GO!";
		txt2.text = "GO!";

		yield return StartCoroutine(CoroutineUtilities.WaitForRealTime(1));
		txt.text = string.Empty;
		txt2.text = string.Empty;
		panel.SetActive (false);
		Time.timeScale = 1f;

	}

	public static class CoroutineUtilities
	{
		public static IEnumerator WaitForRealTime(float delay)
		{
			while(true)
			{
				// Measures against realtimeSinceStartup, which keeps advancing at time scale 0,
				// and yields once per frame until delay seconds have passed.
				float pauseEndTime = Time.realtimeSinceStartup + delay;
				while (Time.realtimeSinceStartup < pauseEndTime)
				{
					yield return 0;
				}
				break;
			}
		}
	}
}
