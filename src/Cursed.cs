using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A curse weighs on the bearer: its evasion and armour are lowered by penalty while it lasts.
/// The penalty is part of the saved stats, so it is taken only on a fresh apply and given back
/// only on a real removal.
/// </summary>
public class Cursed : StatusEffect {
	private const string PENALTY_KEY = "penalty";

	private int penalty;

	public void Init(Actor source, int penalty, int turns) {
		Init(source, turns);
		this.penalty = penalty;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusEvasion -= penalty;
			actor.stats.bonusArmour -= penalty;
			LogMessage("_subject _verb cursed.", "are|is");
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusEvasion += penalty;
			actor.stats.bonusArmour += penalty;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(PENALTY_KEY, penalty);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		penalty = (int)dictionary[PENALTY_KEY];
	}
}
