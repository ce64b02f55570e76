/*
 * Keeps one player's on-screen score in step with GameManager. OnEnable subscribes to either the
 * player 1 or the player 2 hit events, depending on isPlayer2. Each event starts a coroutine that
 * tints and resizes the score text. Partway through, the coroutine adds or subtracts points
 * through GameManager and writes the new score string back to the text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoreManager : MonoBehaviour {

    /// <summary>
    /// Number of steps in each font zoom. With growth of i per step the size rises by 0+1+2+3+4 =
    /// 10 and then falls by the same amount, so it ends where it started.
    /// </summary>
    private const int FONT_ZOOM_AMT = 5;
	private UnityAction someListener;
    public Text scoreText;
    bool renderingText = false;
	public Color DefaultScoreTextColor = Color.white;
	int scoreMultiplier;

	public bool isPlayer2;

	void Awake() {
		// Set in Awake so the text starts in the default colour before any hit tints it.
		scoreText.color = DefaultScoreTextColor;
	}

	void OnEnable() {
		if(isPlayer2 == true)
		{
			EventManager.StartListening("HitResident-Player2", HitP2ResidentCallback);
			EventManager.StartListening("HitTarget-Player2", HitP2TargetCallback);
		}
		else
		{
			EventManager.StartListening("HitResident", HitResidentCallback);
			EventManager.StartListening("HitTarget", HitTargetCallback);
		}
	}

	void OnDisable() {
		// Both pairs of listeners are removed, whichever pair OnEnable registered.
		EventManager.StopListening ("HitResident", HitResidentCallback);
		EventManager.StopListening ("HitTarget", HitTargetCallback);

		EventManager.StopListening ("HitResident-Player2", HitP2ResidentCallback);
		EventManager.StopListening ("HitTarget-Player2", HitP2TargetCallback);
	}

	// Determines the Player's multiplier
	int GetScoreMultiplier() {
		// Reads GameManager's player1ScoreMultiplier, which PowerUpManager.doublePoints sets to 2
		// for a time.
		return GameManager.instance.player1ScoreMultiplier;
	}

	// Coroutine to show -10 when player's score decreases
	IEnumerator HitResident() {
        renderingText = true;
        scoreText.color = Color.red;
        AddPoints (-10);
        // The text stays red for 0.3 s of scaled time.
        yield return new WaitForSeconds(0.3f);
        scoreText.color = DefaultScoreTextColor;
    }

	// Coroutine to show +3 when player's score increases
	IEnumerator HitTarget () {
        renderingText = true;
        scoreText.color = Color.green;
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(.1f);
            scoreText.fontSize += i;
        }
		// Adds 3 normally, or 6 while double points is on: GameManager applies the multiplier.
		AddPoints (3); // increase by 3 if standard multiplier, 6 if double points
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(0.1f);
            scoreText.fontSize -= i;
        }
        scoreText.color = DefaultScoreTextColor;
    }

	// Increases Player's score accordingly
    void AddPoints(int pts) {
		GameManager.instance.addSinglePlayerScore (pts);
		// The text is refreshed from GameManager's score string, so the display matches the stored
		// score rather than a local count.
		scoreText.text = GameManager.instance.getSinglePlayerScoreString ();
    }


    private void HitResidentCallback() {
        // These coroutines are started by name, so each string must match its method name exactly.
        StartCoroutine("HitResident");
    }

    private void HitTargetCallback() {
        StartCoroutine("HitTarget");
    }

    private void HitP2ResidentCallback() {
        StartCoroutine("HitP2Resident");
    }

    private void HitP2TargetCallback() {
        StartCoroutine("HitP2Target");
    }

	// Coroutine to show -3 when player's score decreases
    IEnumerator HitP2Resident() {
        renderingText = true;
        scoreText.color = Color.red;
        // The size is first set to a fixed 80. The animation then shrinks it to 70 over 1.5 s and
        // grows it back to 80.
        scoreText.fontSize = 80;
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(.3f);
            scoreText.fontSize -= i;
        }
        AddP2Points(-3);
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(0.3f);
            scoreText.fontSize += i;
        }
        scoreText.color = DefaultScoreTextColor;
    }

	// Coroutine to show +3 when player's score increases
    IEnumerator HitP2Target () {
        renderingText = true;
        scoreText.color = Color.green;
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(.1f);
            scoreText.fontSize += i;
        }
        // With a multiplier of 2 this adds 6.
        AddP2Points(3 * GetScoreMultiplier());
        for (int i = 0; i < ScoreManager.FONT_ZOOM_AMT; i++) {
            yield return new WaitForSeconds(0.1f);
            scoreText.fontSize -= i;
        }
        scoreText.color = DefaultScoreTextColor;
    }

	// Increases Player's score accordingly
    void AddP2Points(int pts) {
		GameManager.instance.addSecondPlayerScore (pts);
		scoreText.text = GameManager.instance.getSecondPlayerScoreString ();
	}
}
