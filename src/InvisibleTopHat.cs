using UnityEngine;

/// <summary>
/// Hides the panel it sits on without deactivating it, so the panel's scripts keep listening for
/// their events while it is out of sight. Putting the hat on hides the panel, taking it off shows
/// it again. Needs a CanvasGroup on the same object.
/// </summary>
public class InvisibleTopHat : MonoBehaviour {
	/// <summary>
	/// The starting state as well: true keeps the panel hidden until someone takes the hat off.
	/// </summary>
	public bool isOn;

	CanvasGroup canvasGroup;

	void Awake () {
		Apply();
	}

	/// <summary>
	/// Also the receiver of SendMessage("PutOn", bool) from Cancelling and GameWonDialogue. UI calls
	/// it on the panel of the hidden side, which may never have been active, so it does not rely
	/// on Awake.
	/// </summary>
	public void PutOn (bool on) {
		isOn = on;
		Apply();
	}

	void Apply () {
		if (canvasGroup == null) {
			canvasGroup = GetComponent<CanvasGroup>();
		}
		// A hidden panel also lets taps through to whatever is under it.
		canvasGroup.alpha = isOn ? 0f : 1f;
		canvasGroup.interactable = !isOn;
		canvasGroup.blocksRaycasts = !isOn;
	}
}
