using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD readout of one of the player's stats as current/maximum. eventCode is "hp" or "mp"; Game
/// sends the Stat itself whenever it changes.
/// </summary>
public class StatReadout : MonoBehaviour {
	public string eventCode;
	public Text text;

	void OnEnable () {
		EventManager.StartListeningOneArg(eventCode, Show);
	}

	void OnDisable () {
		EventManager.StopListeningOneArg(eventCode, Show);
	}

	void Show (object statObject) {
		Stat stat = (Stat)statObject;
		text.text = stat.currentValue + "/" + stat.maximumValue;
	}
}
