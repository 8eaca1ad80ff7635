using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bearer shakes with fear: its to-hit is lowered while it lasts. The penalty is part of the
/// saved stats, so it is taken only on a fresh apply and given back only on a real removal.
/// </summary>
public class Terrified : StatusEffect {
	private const string PENALTY_KEY = "toHitPenalty";

	private int toHitPenalty;

	public void Init(Actor source, int toHitPenalty, int turns) {
		Init(source, turns);
		this.toHitPenalty = toHitPenalty;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusToHit -= toHitPenalty;
			LogMessage("_subject _verb terrified.", "are|is");
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusToHit += toHitPenalty;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(PENALTY_KEY, toHitPenalty);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		toHitPenalty = (int)dictionary[PENALTY_KEY];
	}
}
