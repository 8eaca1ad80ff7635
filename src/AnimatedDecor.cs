/*
 * Forwards OnFinish calls to the listeners configured on finishEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimatedDecor : MonoBehaviour {
	public UnityEvent finishEvent;
	
	public void OnFinish () {
		finishEvent.Invoke ();
	}
}
