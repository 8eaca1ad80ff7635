using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds to the bearer's chance to resist negative effects while it lasts. The chance is not saved
/// (amulets and effects that raise it put it back), so it is added on every apply, restored or
/// not, and taken back on every removal.
/// </summary>
public class LiverPowderEffect : StatusEffect {
	private const string CHANCE_KEY = "chanceToResistNegativeEffects";

	private float chanceToResistNegativeEffects;

	public void Init(float chanceToResistNegativeEffects, int turns) {
		Init(null, turns);
		this.chanceToResistNegativeEffects = chanceToResistNegativeEffects;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.GetComponent<ActiveEffects>().chanceToResistNegativeEffects += chanceToResistNegativeEffects;
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.GetComponent<ActiveEffects>().chanceToResistNegativeEffects -= chanceToResistNegativeEffects;
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(CHANCE_KEY, chanceToResistNegativeEffects);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		chanceToResistNegativeEffects = (float)dictionary[CHANCE_KEY];
	}
}
