using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bearer fights for the charmer's team until the effect ends. The brain saves its team, so
/// the switch is made only on a fresh apply and undone only on a real removal; each switch is
/// announced with the "changed allegiance" event.
/// </summary>
public class Charmed : StatusEffect {
	private const string ORIGINAL_TEAM_KEY = "originalTeam";

	private int originalTeam;

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			originalTeam = actor.brain.GetTeam();
			ChangeTeam(Source.Team);
			LogMessage("_subject _verb charmed.", "are|is");
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			ChangeTeam(originalTeam);
			LogMessage("_subject _verb no longer charmed.", "are|is");
		}
	}

	private void ChangeTeam(int team) {
		actor.brain.SetTeam(team);
		actor.visibility.UpdateMinimapSymbolColor();
		EventManager.TriggerEvent("changed allegiance", new Dictionary<string, object>() {
			{ "actorIndex", actor.actorIndex },
			{ "newTeam", team }
		});
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(ORIGINAL_TEAM_KEY, originalTeam);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		originalTeam = (int)dictionary[ORIGINAL_TEAM_KEY];
	}
}
