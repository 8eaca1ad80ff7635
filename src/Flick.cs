using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Detects a flick on a drawer button: a press that travels at least minDistance and is lifted
/// within maxTime. The larger axis of the travel gives the direction. The flick goes to the
/// nearest FlickSubscriber above this object (the drawer's), which applies its restrictions and
/// passes it on; isFlicking is true only while that runs, so the button's own FlickSubscriber
/// can tell that the flick the drawer forwards is its own.
/// </summary>
public class Flick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
	public float minDistance = 30f;
	public float maxTime = 0.5f;

	public bool isFlicking { get; private set; }

	bool isPressed;
	Vector2 pressPosition;
	float pressTime;

	public void OnPointerDown (PointerEventData eventData) {
		isPressed = true;
		pressPosition = eventData.position;
		pressTime = Time.time;
	}

	public void OnPointerUp (PointerEventData eventData) {
		if (!isPressed) {
			return;
		}
		isPressed = false;
		Vector2 travel = eventData.position - pressPosition;
		// A slow drag or a short wiggle is not a flick.
		if (Time.time - pressTime > maxTime || travel.magnitude < minDistance) {
			return;
		}
		FlickSubscriber subscriber = transform.parent.GetComponentInParent<FlickSubscriber>();
		isFlicking = true;
		if (Mathf.Abs(travel.x) > Mathf.Abs(travel.y)) {
			if (travel.x > 0) {
				subscriber.InvokeFlickRight();
			} else {
				subscriber.InvokeFlickLeft();
			}
		} else {
			if (travel.y > 0) {
				subscriber.InvokeFlickUp();
			} else {
				subscriber.InvokeFlickDown();
			}
		}
		isFlicking = false;
	}
}
