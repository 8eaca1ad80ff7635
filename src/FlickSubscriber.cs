using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Receives flicks and passes each direction on through its own event. On a drawer the events
/// unfold (up) and collapse (down) the stack and send the sideways flick to the buttons through
/// CollapsibleDrawer.FlickLeft/FlickRight. On a button, which has its own Flick, a flick is passed
/// on only while that Flick is being flicked: the drawer forwards a flick to every button, and
/// only the flicked one moves its item.
/// </summary>
public class FlickSubscriber : MonoBehaviour {
	public UnityEvent onFlickLeft;
	public UnityEvent onFlickDown;
	public UnityEvent onFlickRight;
	public UnityEvent onFlickUp;

	bool leftRestricted;
	bool downRestricted;
	bool rightRestricted;
	bool upRestricted;
	Flick flick;

	void Awake () {
		flick = GetComponent<Flick>();
	}

	/// <summary>
	/// True blocks a direction and false allows it; the order is left, down, right, up. All false
	/// lifts every restriction.
	/// </summary>
	public void RestrictFlicks (bool left, bool down, bool right, bool up) {
		leftRestricted = left;
		downRestricted = down;
		rightRestricted = right;
		upRestricted = up;
	}

	public void InvokeFlickLeft () {
		Pass(leftRestricted, onFlickLeft);
	}

	public void InvokeFlickDown () {
		Pass(downRestricted, onFlickDown);
	}

	public void InvokeFlickRight () {
		Pass(rightRestricted, onFlickRight);
	}

	public void InvokeFlickUp () {
		Pass(upRestricted, onFlickUp);
	}

	void Pass (bool restricted, UnityEvent flickEvent) {
		if (restricted || (flick != null && !flick.isFlicking)) {
			return;
		}
		flickEvent.Invoke();
	}
}
