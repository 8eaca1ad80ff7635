using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises the bearer's damage and armour for a while. The bonuses are part of the saved stats,
/// so they are added only on a fresh apply and taken back only on a real removal.
/// </summary>
public class Buffed : StatusEffect {
	private const string DAMAGE_KEY = "bonusDamage";
	private const string ARMOUR_KEY = "bonusArmour";

	private int bonusDamage;
	private int bonusArmour;

	public void Init(int bonusDamage, int bonusArmour, int turns) {
		Init(null, turns);
		this.bonusDamage = bonusDamage;
		this.bonusArmour = bonusArmour;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusDamage += bonusDamage;
			actor.stats.bonusArmour += bonusArmour;
			LogMessage("_subject _verb stronger.", "feel|feels");
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusDamage -= bonusDamage;
			actor.stats.bonusArmour -= bonusArmour;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(DAMAGE_KEY, bonusDamage);
		dictionary.Add(ARMOUR_KEY, bonusArmour);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		bonusDamage = (int)dictionary[DAMAGE_KEY];
		bonusArmour = (int)dictionary[ARMOUR_KEY];
	}
}
