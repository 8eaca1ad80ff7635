using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the bearer's armour while it lasts. The bonus is part of the saved stats, so it is added
/// only on a fresh apply and taken back only on a real removal.
/// </summary>
public class TofuDefense : StatusEffect {
	private const string BONUS_KEY = "bonusDefense";

	private int bonusDefense;

	public void Init(int bonusDefense, int turns) {
		Init(null, turns);
		this.bonusDefense = bonusDefense;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusArmour += bonusDefense;
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusArmour -= bonusDefense;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(BONUS_KEY, bonusDefense);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		bonusDefense = (int)dictionary[BONUS_KEY];
	}
}
