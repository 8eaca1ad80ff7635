using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hurts a sleeping bearer on each of its turns; it ends as soon as the bearer is awake.
/// </summary>
public class Nightmares : StatusEffect {
	private const string DAMAGE_KEY = "damage";

	/// <summary>
	/// Set on the prefab for an effect made with no roll of its own (the debug console's); Init
	/// sets the power's.
	/// </summary>
	public Dice damage;

	public void Init(Actor source, Dice damage, int turns) {
		Init(source, turns);
		this.damage = damage;
	}

	public override void ProcessTurn() {
		if (!actor.status.isAsleep) {
			duration = 0;
			return;
		}
		int points = damage.Roll();
		if (points <= 0) {
			return;
		}
		LogMessage("_subject _verb _damage damage from nightmares.", "suffer|suffers", points);
		actor.TakeDamage(null, Source, points, Attack.DamageType.Other);
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(DAMAGE_KEY, damage);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		damage = (Dice)dictionary[DAMAGE_KEY];
	}
}
