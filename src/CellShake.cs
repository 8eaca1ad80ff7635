/*
 * Shakes every transform the level reports at this object's position, then puts them back, calls
 * back and destroys itself. Init must run before Start so that the coroutine has its inputs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CellShake : MonoBehaviour {
	public float time;

	private Level level;
	private float amplitude;
	private UnityEngine.Events.UnityAction action;
	
	void Start () {
		StartCoroutine (Shake ());
	}
	
	public void Init (Level level, float amplitude, UnityEngine.Events.UnityAction action) {
		this.level = level;
		this.amplitude = amplitude;
		this.action = action;
	}
	
	IEnumerator Shake () {
		Vector3 pos = transform.position;
		List<Transform> transforms = level.AllTransformsAt (pos);
		float total = Mathf.PI * 2;
		float timePile = 0.0f;
		while (timePile <= time) {
			timePile += Time.deltaTime;
			// This is one sine cycle over time seconds, moving x and y by the same amount; with
			// amplitude 0.1 and time 0.5, at 0.125 s both shift by 0.1.
			float part = amplitude * Mathf.Sin(timePile / time * total);
			Vector3 newPos = new Vector3(pos.x + part, pos.y + part, pos.z);
			foreach(Transform tr in transforms) {
				tr.position = newPos;
			}
			yield return new WaitForEndOfFrame ();
		}
		foreach(Transform tr in transforms) {
			tr.position = pos;
		}
		action.Invoke ();
		Destroy (gameObject);
	}
}
