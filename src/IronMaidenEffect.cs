using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each hit that lands on the bearer sends damagePart of its damage back to the attacker, the
/// actor whose turn it is.
/// </summary>
public class IronMaidenEffect : StatusEffect {
	private const string PART_KEY = "damagePart";

	private float damagePart;

	public void Init(float damagePart, int turns) {
		Init(null, turns);
		this.damagePart = damagePart;
	}

	/// <summary>
	/// Broadcast by the actor when it is attacked; evasion and armour are already set on the
	/// attack, so the damage it will do is known here.
	/// </summary>
	public void OnDefend(Attack attack) {
		if (cancelled || attack.toHit <= attack.evasion) {
			return;
		}
		int damage = Mathf.Max(0, attack.baseDamage - attack.armour);
		int reflected = Mathf.RoundToInt(damage * damagePart);
		Actor attacker = actor.game.level.GetCurrentActor();
		if (reflected <= 0 || attacker == actor || attacker.status.isDead) {
			return;
		}

		if (attacker.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object>() {
				{ "message", "_subject _verb _damage damage back." },
				{ "_subject", attacker.GetName() },
				{ "_verb", "take|takes" },
				{ "_damage", reflected.ToString() }
			});
		}
		attacker.TakeDamage(null, actor, reflected, Attack.DamageType.Other);
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(PART_KEY, damagePart);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		damagePart = (float)dictionary[PART_KEY];
	}
}
