/*
 * Shows a list of Things as a stack of StackableButtons inside a Collapser, rebuilt whenever the
 * updateEventCode event supplies "things" and "max things". Items are added in reverse, so
 * items[0] becomes the last button and last child: the top of the stack, which carries topIcon and
 * is the one TransferIfPossible moves. The Collapser's collapsed and unfolded events switch the
 * other buttons' interactivity, and buttonsEnabled can hold all of them off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class CollapsibleDrawer : MonoBehaviour {
	public string updateEventCode;
	public StackableButton button;
	public Sprite topIcon;
	public bool keepTopIcon;
	public Text capacityText;
	public TransferManager otherTransferManager;

	protected Transform cachedTransform;
	protected List<StackableButton> buttons;
	protected Collapser collapser;
	TransferManager transferManager;
	InvisibleHat invisibleHat;
	/// <summary>
	/// Relay flick gestures to the flickSubscriber of each transferable button; cleared and
	/// refilled on each rebuild.
	/// </summary>
	UnityEvent flickRight, flickLeft;
	bool buttonsEnabled;

	public virtual void Awake () {
		buttons = new List<StackableButton>();
		transferManager = GetComponent<TransferManager>();
		collapser = GetComponent<Collapser>();
		collapser.collapsed.AddListener(delegate {
			ToggleButtons(false);
		});
		collapser.unfolded.AddListener(delegate {
			ToggleButtons(true);
		});
		cachedTransform = transform;
		invisibleHat = GetComponent<InvisibleHat>();
		flickRight = new UnityEvent();
		flickLeft = new UnityEvent();
		buttonsEnabled = true;
	}
	
	void OnEnable() {
		EventManager.StartListening(updateEventCode, UpdateContents);
	}
	
	void OnDisable() {
		EventManager.StopListening(updateEventCode, UpdateContents);
	}
	
	public void FlickRight() {
		flickRight.Invoke();
	}
	
	public void FlickLeft() {
		flickLeft.Invoke();
	}
	
	protected virtual void UpdateContents(Dictionary<string, object> dict) {
		if (cachedTransform.childCount > 0) {
			for (int i=cachedTransform.childCount-1 ; i>=0 ; i--) {
				Destroy(cachedTransform.GetChild(i).gameObject);
			}
			// Destroy is deferred to the end of the frame, so detaching makes the new buttons the
			// only children before Collapser.Refresh runs.
			cachedTransform.DetachChildren();
			flickRight.RemoveAllListeners();
			flickLeft.RemoveAllListeners();
		}
		buttons.Clear();
		List<Thing> items = (List<Thing>)dict["things"];
		int capacity = (int)dict["max things"];
		bool isEmpty = items.Count == 0;
		if (isEmpty) {
			// This placeholder is not added to buttons, so TransferIfPossible and ToggleButtons
			// see an empty list.
			if (keepTopIcon) {
				StackableButton buttonObject = Instantiate(button, Vector3.zero, Quaternion.identity);
				buttonObject.transform.SetParent(transform, false);
				buttonObject.icon.enabled = false;
				buttonObject.button.image.sprite = topIcon;
				buttonObject.button.interactable = false;
			}
		} else {
			for (int i=items.Count-1 ; i>=0 ; i--) {
				Thing thing = items[i];
				StackableButton stackableButton = Instantiate(button, Vector3.zero, Quaternion.identity);
				// New buttons follow the last SetAllButtonsInteractive call; Collapser.Refresh
				// then adjusts them through ToggleButtons.
				stackableButton.button.interactable = buttonsEnabled;
				stackableButton.transform.SetParent(cachedTransform, false);
				stackableButton.icon.sprite = thing.spriteRenderer.sprite;
				stackableButton.transfer.transferable = thing.GetComponent<Takable>() != null;
				if (stackableButton.transfer.transferable) {
					// Things with a Takable component are cast to Item, so they must be Items.
					stackableButton.transfer.action = transferManager.TransferAction((Item)thing);
					flickRight.AddListener(stackableButton.flickSubscriber.InvokeFlickRight);
					flickLeft.AddListener(stackableButton.flickSubscriber.InvokeFlickLeft);
				}
				stackableButton.longPress.onClick.AddListener(delegate {
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					dictionary.Add("thing", thing);
					// A transfer is offered only if this thing is transferable and the other
					// drawer's transfer manager still has room.
					dictionary.Add("is transfer possible", stackableButton.transfer.transferable && otherTransferManager.transferAvailable);
					dictionary.Add("transfer action", stackableButton.transfer.action);
					EventManager.TriggerEvent("show info", dictionary);
				});
				stackableButton.longPress.onLongPress.AddListener(delegate {
					Dictionary<string, object> message = new Dictionary<string, object>();
					message.Add("icon", stackableButton.icon.sprite);
					message.Add("title", thing.title);
					message.Add("description", thing.description);
					EventManager.TriggerEvent("explain thing", message);
				});
				stackableButton.longPress.onExit.AddListener(delegate {
					EventManager.TriggerEventNoArgs("explain zilch");
				});
				stackableButton.longPress.onRelease.AddListener(delegate {
					EventManager.TriggerEventNoArgs("explain zilch");
				});
				buttons.Add(stackableButton);
			}
			buttons[buttons.Count - 1].button.image.sprite = topIcon;
		}
		// Room remains while the count is below capacity, e.g. 3 of 5 allows transfers and shows
		// "3/5", while 5 of 5 does not.
		transferManager.transferAvailable = items.Count < capacity;
		collapser.Refresh();
		if (capacityText != null) {
			capacityText.text = items.Count + "/" + capacity;
		}
	}
	
	public void ToggleButtons (bool on) {
		// Every button but the top one is switched; with fewer than two buttons there is nothing
		// to toggle.
		if (buttons.Count < 2) {
			return;
		}
		for (int i=0 ; i<buttons.Count - 1 ; i++) {
			buttons[i].button.interactable = on && buttonsEnabled;
		}
	}

	public void SetAllButtonsInteractive(bool on) {
		buttonsEnabled = on;
		if (buttons == null || buttons.Count == 0) { return; }
		for (int i=0 ; i<buttons.Count ; i++) {
			buttons[i].button.interactable = on;
		}
	}
	
	public bool TransferIfPossible() {
		bool committed = false;
		// Refused while invisibleHat.isOn or when the top button is not transferable; the result
		// tells whether a transfer started.
		if (buttons.Count > 0 && !invisibleHat.isOn) {
			StackableButton sb = buttons[buttons.Count - 1];
			if (sb.transfer.transferable) {
				sb.transfer.Commence();
				committed = true;
			}
		}
		return committed;
	}
}
