using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour
{
    private Text timeTF;
	public Canvas canvas;
	public bool isMultiplayer;

	void Start()
    {
        timeTF = GetComponent<Text>();
        // The text must hold an integer. It ticks once per scaled second, so it does not advance
        // while the countdown holds the timescale at 0.
        InvokeRepeating("ReduceTime", 1f, 1f);
    }
	void ReduceTime()
    {
		// The end is flagged on the tick that changes 1 to 0.
		if (timeTF.text == "1") {
			EndLevel.isOver = true; //do something fun and gfx heavy when game ends
		}
		timeTF.text = (int.Parse (timeTF.text) - 1).ToString ();
    }
}
