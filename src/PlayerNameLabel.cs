using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// HUD label with the player's given name, sent by Game as "player name" when a game starts.
/// </summary>
public class PlayerNameLabel : MonoBehaviour {
	public Text text;

	void OnEnable () {
		EventManager.StartListening("player name", Show);
	}

	void OnDisable () {
		EventManager.StopListening("player name", Show);
	}

	void Show (Dictionary<string, object> dict) {
		text.text = (string)dict["name"];
	}
}
