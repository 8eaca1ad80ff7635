/*
 * Routes the Escape key to whichever BackKey instance was most recently put in focus, using static
 * state shared by all instances. Each instance gets a sequential id in Start, and SetInFocus
 * pushes its id onto a shared stack or removes it. Only the id in focus, the top of that stack,
 * reacts to Escape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BackKey : MonoBehaviour {
	public UnityEvent onBackKey;
	public bool inFocus;
	public int id;

	Button button;
	static int incrementedId = 0;
	static int idInFocus = -1;

	static List<int> idStack = new List<int>();

	void Start () {
		button = GetComponent<Button>();
		id = incrementedId++;
		if (inFocus) {
			SetInFocus(inFocus);
		}
	}

	void Update () {
		// Only the focused instance reacts, so one Escape press acts once.
		if (idInFocus != id) {
		 	return;
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (button != null) {
				PointerEventData data = new PointerEventData(EventSystem.current);
				// Simulates a real tap on the attached button; the coroutine completes it with
				// pointer up and submit, each at the end of a later frame, so the pressed state
				// can render first.
				ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerEnterHandler);
				ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerDownHandler);
				StartCoroutine(PointerUpCoroutine(data));
			} else {
				onBackKey.Invoke();
			}
		}
	}

	public void SetInFocus(bool inFocus) {
		this.inFocus = inFocus;
		if (inFocus) {
			idInFocus = id;
			idStack.Add(id);
		} else if (idStack.Count > 0) {
			// This instance's own id leaves the stack, wherever it stands.
			idStack.Remove(id);
			// Focus returns to the most recently added id that remains.
			if (idStack.Count > 0) {
				idInFocus = idStack[idStack.Count - 1];
			} else {
				idInFocus = -1;
			}
		} else {
			idInFocus = -1;
		}
	}

	IEnumerator PointerUpCoroutine(PointerEventData pointer) {
		yield return new WaitForEndOfFrame();
		ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.pointerUpHandler);
		yield return new WaitForEndOfFrame();
		ExecuteEvents.Execute(button.gameObject, pointer, ExecuteEvents.submitHandler);
	}
}
