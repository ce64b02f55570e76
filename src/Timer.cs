using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    private Text timeText;
	public Canvas canvas;
	public bool isMultiplayer;

	void Start()
    {
        timeText = GetComponent<Text>();
        // The text must hold an integer. It ticks once per scaled second, so it does not advance
        // while the countdown holds the timescale at 0.
        InvokeRepeating("ReduceTime", 1f, 1f);
    }
	void ReduceTime()
    {
		// The end is flagged on the tick that changes 1 to 0.
		if (timeText.text == "1") {
			EndLevel.isOver = true; //do something fun and gfx heavy when game ends
		}
		timeText.text = (int.Parse (timeText.text) - 1).ToString ();
    }
}
