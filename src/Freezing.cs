using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cold damage on each of the bearer's turns and a speed penalty while it lasts. The penalty is
/// part of the saved stats, so it is taken only on a fresh apply and given back only on a real
/// removal.
/// </summary>
public class Freezing : StatusEffect {
	private const string DAMAGE_KEY = "damage";
	private const string SLOWDOWN_KEY = "slowdown";

	private int damage;
	private int slowdown;

	public void Init(Actor source, int damage, int slowdown, int turns) {
		Init(source, turns);
		this.damage = damage;
		this.slowdown = slowdown;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusSpeed -= slowdown;
			LogMessage("_subject _verb freezing.", "are|is");
		}
	}

	public override void ProcessTurn() {
		if (damage <= 0) {
			return;
		}
		LogMessage("_subject _verb _damage damage from the cold.", "take|takes", damage);
		actor.TakeDamage(null, Source, damage, Attack.DamageType.Other);
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusSpeed += slowdown;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(DAMAGE_KEY, damage);
		dictionary.Add(SLOWDOWN_KEY, slowdown);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		damage = (int)dictionary[DAMAGE_KEY];
		slowdown = (int)dictionary[SLOWDOWN_KEY];
	}
}
