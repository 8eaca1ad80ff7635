/*
 * Lets scripts exchange named events through one scene-wide EventManager, in three independent
 * channels: listeners that take a string-keyed dictionary, a single object, or no argument. A
 * StartListening variant registers a listener, and the matching Trigger variant invokes every
 * listener registered under that name in that channel. The same name in two channels means two
 * unrelated events. All static calls go through the lazily found instance, except the
 * StopListening variants.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class EventWithArg : UnityEvent<object> {}
public class EventWithArgs : UnityEvent<Dictionary<string, object>> {}

public class EventManager : MonoBehaviour {

	private Dictionary<string, EventWithArgs> eventDictionary;
	private Dictionary<string, EventWithArg> eventOneArgDictionary;
	private Dictionary<string, UnityEvent> simpleEventDictionary;
	
	/// <summary>
	/// Cached manager; stays null until instance is first read and finds an object in the scene.
	/// </summary>
	private static EventManager eventManager;
	
	/// <summary>
	/// On first access, searches the scene for an EventManager and runs Init on it. If none exists,
	/// it logs an error and returns null.
	/// </summary>
	public static EventManager instance {
		get {
			if (eventManager == null) {
				eventManager = FindObjectOfType (typeof (EventManager)) as EventManager;
				if (eventManager == null) {
					Debug.LogError ("There needs to be one active EventManager script on a GameObject in your scene.");	
				} else {
					eventManager.Init (); 
				}
			}
			return eventManager;
		}
	}

	/// <summary>
	/// Replaces all three tables with empty ones. Instance calls it only when it caches a newly
	/// found object.
	/// </summary>
	void Init () {
		eventOneArgDictionary = new Dictionary<string, EventWithArg>();
		simpleEventDictionary = new Dictionary<string, UnityEvent>();
		eventDictionary = new Dictionary<string, EventWithArgs>();
	}

	/// <summary>
	/// The first listener for a name creates that name's event and stores it. Later listeners are
	/// appended to the same event.
	/// </summary>
	public static void StartListening (string eventName, UnityAction<Dictionary<string, object>> listener) {
		EventWithArgs thisEvent = null;
		if (instance.eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.AddListener(listener);
		} else {
			thisEvent = new EventWithArgs();
			thisEvent.AddListener(listener);
			instance.eventDictionary.Add(eventName, thisEvent);
		}
	}
	
	public static void StartListeningNoArgs (string eventName, UnityAction listener) {
		UnityEvent thisEvent = null;
		if (instance.simpleEventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.AddListener(listener);
		} else {
			thisEvent = new UnityEvent();
			thisEvent.AddListener(listener);
			instance.simpleEventDictionary.Add(eventName, thisEvent);
		}
	}

	public static void StartListeningOneArg (string eventName, UnityAction<object> listener) {
		EventWithArg thisEvent = null;
		if (instance.eventOneArgDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.AddListener(listener);
		} else {
			thisEvent = new EventWithArg();
			thisEvent.AddListener(listener);
			instance.eventOneArgDictionary.Add(eventName, thisEvent);
		}
	}

	public static void StopListening (string eventName, UnityAction<Dictionary<string, object>> listener) {
		// Checks the cached field rather than instance, so removing a listener never starts the
		// scene search or Init. Names never registered are ignored.
		if (eventManager == null) return;
		EventWithArgs thisEvent = null;
		if (instance.eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.RemoveListener(listener);
		}
	}

	public static void StopListeningNoArgs (string eventName, UnityAction listener) {
		if (eventManager == null) return;
		UnityEvent thisEvent = null;
		if (instance.simpleEventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.RemoveListener(listener);
		}
	}
	
	public static void StopListeningOneArg (string eventName, UnityAction<object> listener) {
		if (eventManager == null) return;
		EventWithArg thisEvent = null;
		if (instance.eventOneArgDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.RemoveListener(listener);
		}
	}

	/// <summary>
	/// Does nothing if no listener was ever registered under eventName in this channel. Every
	/// listener receives the same args dictionary object.
	/// </summary>
	public static void TriggerEvent (string eventName, Dictionary<string, object> args) {
		EventWithArgs thisEvent = null;
		if (instance.eventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.Invoke(args);
		}
	}
	
	public static void TriggerEventNoArgs (string eventName) {
		UnityEvent thisEvent;
		if (instance.simpleEventDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.Invoke();
		}
	}

	public static void TriggerEventOneArg (string eventName, object arg) {
		EventWithArg thisEvent;
		if (instance.eventOneArgDictionary.TryGetValue(eventName, out thisEvent)) {
			thisEvent.Invoke(arg);
		}
	}
}
