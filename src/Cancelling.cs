/*
 * Runs a cancellable mode started by the eventCode event. Listener hides the capacity texts, sends
 * PutOn(false) to this object and subscribes Cancel to "cancel " plus eventCode. The mode ends
 * either through Cancel, which also announces eventCode plus " cancelled" and requests an ability
 * update, or through ResetUi, which only restores the UI.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Cancelling : MonoBehaviour {
	public string eventCode;
	public UnityEvent OnEnter;
	public UnityEvent OnExit;

	public GameObject invCapacityText;
	public GameObject groundCapacityText;

	public bool isActive;

	bool isButtonUp;
	
	void OnEnable() {
		EventManager.StartListeningNoArgs(eventCode, Listener);
	}
	
	void OnDisable() {
		EventManager.StopListeningNoArgs(eventCode, Listener);
	}
	
	public void Listener() {
		isActive = true;
		isButtonUp = true;
		// This subscription lives only while the mode is active; both exit paths remove it.
		EventManager.StartListeningNoArgs("cancel " + eventCode, Cancel);

		SendMessage("PutOn", false);
		invCapacityText.SetActive(false);
		groundCapacityText.SetActive(false);

		OnEnter.Invoke();
	}

	public void ResetUi() {
		isActive = false;
		EventManager.StopListeningNoArgs("cancel " + eventCode, Cancel);
		OnExit.Invoke();
		SendMessage("PutOn", true);
		invCapacityText.SetActive(true);
		groundCapacityText.SetActive(true);
	}

	public void Cancel() {
		isActive = false;
		EventManager.StopListeningNoArgs("cancel " + eventCode, Cancel);
		EventManager.TriggerEventNoArgs(eventCode + " cancelled");
		OnExit.Invoke();
		EventManager.TriggerEventNoArgs("trigger ability update");

		SendMessage("PutOn", true);
		invCapacityText.SetActive(true);
		groundCapacityText.SetActive(true);
	}

	void Update() {
		if(!isActive) {
			return;
		}

		if (!isButtonUp) {
			if (Input.GetButtonUp("Ability1") || Input.GetButtonUp("Cancel")) {
				isButtonUp = true;
			}
		}
		if (isButtonUp) {
			// Either the Ability1 or the Cancel input ends the mode through Cancel.
			if (Input.GetButton("Ability1") || Input.GetButton("Cancel")) {
				isButtonUp = false;
				Cancel();
			}
		}
	}
}
