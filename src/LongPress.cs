using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Tells a short press from a long one. A press lifted before longPressTime is a click. A press
/// held that long fires onLongPress while the finger is still down, and onRelease when it is
/// lifted. Leaving the object ends the press with onExit and no click.
/// </summary>
public class LongPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler {
	public float longPressTime = 0.5f;
	public UnityEvent onClick;
	public UnityEvent onLongPress;
	public UnityEvent onExit;
	public UnityEvent onRelease;

	Selectable selectable;
	bool isPressed;
	bool isLongPress;
	float pressTime;

	void Awake () {
		selectable = GetComponent<Selectable>();
	}

	void Update () {
		if (isPressed && !isLongPress && Time.time - pressTime >= longPressTime) {
			isLongPress = true;
			onLongPress.Invoke();
		}
	}

	public void OnPointerDown (PointerEventData eventData) {
		// A button made non-interactive by its drawer (collapsed stack, tutorial) takes no presses.
		if (selectable != null && !selectable.IsInteractable()) {
			return;
		}
		isPressed = true;
		isLongPress = false;
		pressTime = Time.time;
	}

	public void OnPointerUp (PointerEventData eventData) {
		if (!isPressed) {
			return;
		}
		isPressed = false;
		if (isLongPress) {
			onRelease.Invoke();
		} else {
			onClick.Invoke();
		}
	}

	public void OnPointerExit (PointerEventData eventData) {
		if (!isPressed) {
			return;
		}
		isPressed = false;
		onExit.Invoke();
	}
}
