// Stand-in for Google Analytics for Unity's GoogleAnalyticsV3 component: screen hits are printed, nothing is sent.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title) => Debug.Log("GoogleAnalyticsV3 screen hit: " + title);
}
