// Stand-in for the asset-store EMTransition component: nothing is drawn; Play starts the transition and completes it after a short real time.
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EMTransition : MonoBehaviour
{
    const float Duration = 0.5f;

    public UnityEvent onTransitionStart = new UnityEvent();
    public UnityEvent onTransitionComplete = new UnityEvent();

    public void Play()
    {
        onTransitionStart.Invoke();
        StartCoroutine(Complete(Time.realtimeSinceStartup + Duration));
    }

    IEnumerator Complete(float end)
    {
        while (Time.realtimeSinceStartup < end) yield return null;
        onTransitionComplete.Invoke();
    }
}
