using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides the bearer from the others and makes it harder to hit. Its first attack out of hiding
/// deals damageMultiplier times the damage and ends the effect. The evasion bonus is part of the
/// saved stats, so it is added only on a fresh apply and taken back only on a real removal.
/// </summary>
public class Invisible : StatusEffect {
	private const string MULTIPLIER_KEY = "damageMultiplier";
	private const string EVASION_KEY = "evasionBonus";

	private int damageMultiplier;
	private int evasionBonus;

	public void Init(int damageMultiplier, int evasionBonus, int turns) {
		Init(null, turns);
		this.damageMultiplier = damageMultiplier;
		this.evasionBonus = evasionBonus;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		if (!restored) {
			actor.stats.bonusEvasion += evasionBonus;
			LogMessage("_subject _verb from sight.", "fade|fades");
		}

		if (actor.brain.IsPlayer()) {
			// Hidden from the others, but the player still sees the own body.
			actor.visibility.SetVisibility(false, true, true);
		} else {
			actor.visibility.SetVisibility(false, false, false);
			actor.game.level.DirtyVisibility();
		}
	}

	/// <summary>
	/// Broadcast by the actor when it attacks, before the defender sees the attack.
	/// </summary>
	public void OnAttack(Attack attack) {
		if (cancelled) {
			return;
		}
		attack.baseDamage *= damageMultiplier;
		CancelledListener();
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		if (!restored) {
			actor.stats.bonusEvasion -= evasionBonus;
		}
		actor.visibility.SetVisibility(true, true, true);
		if (!actor.brain.IsPlayer()) {
			actor.game.level.DirtyVisibility();
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(MULTIPLIER_KEY, damageMultiplier);
		dictionary.Add(EVASION_KEY, evasionBonus);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		damageMultiplier = (int)dictionary[MULTIPLIER_KEY];
		evasionBonus = (int)dictionary[EVASION_KEY];
	}
}
