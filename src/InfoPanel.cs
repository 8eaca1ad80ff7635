using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

/// <summary>
/// Shows the title and description of the drawer item that was tapped ("show info"), with a
/// transfer button while the other box has room, and the thing itself in a drawer of usables
/// (usablesEventCode) when it can be used or eaten. Cancel hides it; the transfer button hides it
/// and sends the transfer action as the player's next action, and any action chosen hides it.
/// Showing and hiding go through the InvisibleTopHat on the same object, so the panel keeps
/// listening while hidden.
/// </summary>
public class InfoPanel : MonoBehaviour {
	public Text title;
	public Text description;
	public Button transferButton;
	public Button cancelButton;
	public UnityEvent showedInfo;
	public UnityEvent hidInfo;
	public string usablesEventCode;

	InvisibleTopHat topHat;
	IAction transferAction;

	void Awake () {
		topHat = GetComponent<InvisibleTopHat>();
		cancelButton.onClick.AddListener(HideInfo);
		transferButton.onClick.AddListener(TransferThing);
	}

	void OnEnable () {
		EventManager.StartListening("show info", ShowInfo);
		EventManager.StartListeningOneArg("new action", ActionListener);
	}

	void OnDisable () {
		EventManager.StopListening("show info", ShowInfo);
		EventManager.StopListeningOneArg("new action", ActionListener);
	}

	void ActionListener (object action) {
		if (!topHat.isOn) {
			HideInfo();
		}
	}

	void ShowInfo (Dictionary<string, object> dict) {
		Thing thing = (Thing)dict["thing"];
		title.text = thing.title;
		description.text = thing.description;
		transferAction = (IAction)dict["transfer action"];
		transferButton.gameObject.SetActive((bool)dict["is transfer possible"]);
		List<Thing> usables = new List<Thing>();
		if (thing.GetComponent<Usable>() != null) {
			usables.Add(thing);
		}
		EventManager.TriggerEvent(usablesEventCode, new Dictionary<string, object> {{"things", usables}});
		topHat.PutOn(false);
		// Fired after the texts are set, so listeners can read the title of this thing.
		showedInfo.Invoke();
	}

	public void HideInfo () {
		topHat.PutOn(true);
		hidInfo.Invoke();
	}

	void TransferThing () {
		EventManager.TriggerEventOneArg("new action", transferAction);
	}
}
