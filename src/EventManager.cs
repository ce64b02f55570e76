/*
 * Keeps one UnityEvent per event name in a static dictionary shared by every caller:
 * StartListening creates the event on first use and adds the listener, StopListening acts only on
 * a known name, and TriggerEvent invokes all listeners under that name.
 */
using UnityEngine.Events;
using System.Collections.Generic;

public class EventManager {

	private static Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

	public static void StartListening(string eventName, UnityAction listener) {
		UnityEvent thisEvent;
		if (!eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent = new UnityEvent();
			eventDictionary.Add(eventName, thisEvent);
		}
		thisEvent.AddListener(listener);
	}

	public static void StopListening(string eventName, UnityAction listener) {
		UnityEvent thisEvent;
		if (eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.RemoveListener(listener);
		}
	}

	// Nothing happens for an event nobody listens to.
	public static void TriggerEvent(string eventName) {
		UnityEvent thisEvent;
		if (eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.Invoke();
		}
	}
}
