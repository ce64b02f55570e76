/*
 * Runs timed power-up effects as static coroutines, so callers must start them through some
 * MonoBehaviour's StartCoroutine. The spawner effects switch on the direct children of a given
 * object that carry a matching tag, wait, and then switch those children off again. The
 * frozen-time effect also turns on motion blur and halves the time scale through SetSlowMotion for
 * the length of its wait. The static isRunning flag is shared by all of these methods.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using UnityStandardAssets.ImageEffects;

public class PowerUpManager : MonoBehaviour {
	private const float SLOW_MOTION_SCALE = 0.5f;
	private UnityAction someListener;
	private GameObject[] spawners;

	public static bool isRunning;
	void onAwake() {
		isRunning = false;
	}

	public static IEnumerator activateSpawners(GameObject spawnerObject) {
		isRunning = true;
		for (int i = 0; i < spawnerObject.transform.childCount; i++) {
			GameObject spawner = spawnerObject.transform.GetChild(i).gameObject;
			if (spawner.CompareTag("frenzy_spawner")) {
				spawner.SetActive(true);
			}
		}

		// This wait is counted in scaled game time.
		yield return new WaitForSeconds (3f);

		for (int i = 0; i < spawnerObject.transform.childCount; i++) {
			GameObject spawner = spawnerObject.transform.GetChild (i).gameObject;
			if (spawner.CompareTag("frenzy_spawner")) {
				spawner.SetActive (false);
			}
		}
		isRunning = false;
	}

	public static IEnumerator frozenTime(MotionBlur motionBlur, GameObject spawnerObject) {
		isRunning = true;
		for (int i = 0; i < spawnerObject.transform.childCount; i++) {
			GameObject spawner = spawnerObject.transform.GetChild(i).gameObject;
			if (spawner.CompareTag ("frozen_spawner")) {
				spawner.SetActive (true);
			}
		}
		motionBlur.enabled = true;
		// SetSlowMotion(true) sets a scale of 0.5, so the 2.5 s wait below lasts about 5 real
		// seconds.
		SetSlowMotion (true);
		yield return new WaitForSeconds (2.5f);
		motionBlur.enabled = false;
		SetSlowMotion (false);

		//DEACTIVATE SPAWNER
		for (int i = 0; i < spawnerObject.transform.childCount; i++) {
			GameObject spawner = spawnerObject.transform.GetChild(i).gameObject;
			if (spawner.CompareTag("frozen_spawner")) {
				spawner.SetActive (false);
			}
		}
		isRunning = false;
	}

	public static IEnumerator doublePoints() {
		Debug.Log ("POINTS IS DOUBLED");
		// The multiplier stays at 2 for 2.5 s of scaled time and then returns to 1.
		GameManager.instance.player1ScoreMultiplier = 2;
		yield return new WaitForSeconds(2.5f);
		Debug.Log ("POIBTS IS SINGLE");
		GameManager.instance.player1ScoreMultiplier = 1;
	}

	// Sets the game timescale to the desired amount
	public static void SetSlowMotion(bool slow) {
		isRunning = true;
		Time.timeScale = slow ? PowerUpManager.SLOW_MOTION_SCALE: 1f;
		// Scaling fixedDeltaTime with the time scale keeps the number of physics steps per real
		// second the same; at a scale of 0.5 the fixed step becomes 0.01.
		Time.fixedDeltaTime = Time.timeScale * 0.02f;
		isRunning = false;
	}
}
