using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Moves the item of a drawer button into the other drawer. Commence blocks input and asks the
/// other drawer's TransferManager for room; its answer either slides the button over to that
/// drawer or, when refused, nudges it towards it and back. When the animation ends, "unblock
/// input" hands the transfer action to the game, or null when the transfer was refused.
/// </summary>
public class Transfer : MonoBehaviour {
	public bool transferable;
	public IAction action;
	public float moveTime = 0.2f;
	public int moveSteps = 10;
	/// <summary>
	/// How far a refused item travels towards the other drawer before it comes back, as a part of
	/// the whole way.
	/// </summary>
	public float refusedPart = 0.25f;

	RectTransform rectTransform;
	RectTransform drawerRectTransform;
	bool isTransferring;

	void Awake () {
		rectTransform = GetComponent<RectTransform>();
	}

	public void Commence () {
		// A second flick or key press during the animation would ask twice for the same item.
		if (isTransferring) {
			return;
		}
		isTransferring = true;
		EventManager.TriggerEventNoArgs("block input");
		CollapsibleDrawer drawer = GetComponentInParent<CollapsibleDrawer>();
		drawerRectTransform = drawer.GetComponent<RectTransform>();
		// The other drawer answers at once, within the request, and only this transfer listens
		// until then.
		EventManager.StartListening("item transfer granted", TransferGrantedListener);
		EventManager.TriggerEventOneArg("item transfer requested", drawer.otherTransferManager.code);
	}

	void TransferGrantedListener (Dictionary<string, object> dict) {
		EventManager.StopListening("item transfer granted", TransferGrantedListener);
		bool granted = (bool)dict["granted"];
		Vector2 position = (Vector2)dict["position"];
		Vector2 container = (Vector2)dict["container"];
		// The container's position is in the space the two drawers share, and this button lives in
		// its own drawer's space, so the target is shifted by this drawer's position.
		Vector3 start = rectTransform.anchoredPosition;
		Vector3 target = new Vector3(
			container.x + position.x - drawerRectTransform.anchoredPosition.x,
			container.y + position.y - drawerRectTransform.anchoredPosition.y);
		if (granted) {
			StartCoroutine(Move(start, target));
		} else {
			StartCoroutine(Nudge(start, target));
		}
	}

	IEnumerator Move (Vector3 start, Vector3 target) {
		yield return StartCoroutine(Slide(start, target));
		isTransferring = false;
		// The action moves the item; the drawers then rebuild their buttons, this one included.
		EventManager.TriggerEventOneArg("unblock input", action);
	}

	IEnumerator Nudge (Vector3 start, Vector3 target) {
		Vector3 turn = Vector3.Lerp(start, target, refusedPart);
		yield return StartCoroutine(Slide(start, turn));
		yield return StartCoroutine(Slide(turn, start));
		isTransferring = false;
		EventManager.TriggerEventOneArg("unblock input", null);
	}

	/// <summary>
	/// Waits after each step, so the input blocked by whoever called Commence is unblocked only on
	/// a later frame.
	/// </summary>
	IEnumerator Slide (Vector3 from, Vector3 to) {
		float timePerStep = moveTime / moveSteps;
		for (int step = 1; step <= moveSteps; step++) {
			rectTransform.anchoredPosition = Vector3.Lerp(from, to, (float)step / moveSteps);
			yield return new WaitForSeconds(timePerStep);
		}
	}
}
