using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every foe in sight with purgeLimit hp or less is purged (it loses all its hp); every other foe
/// within radius tiles (a square) is struck for damage.
/// </summary>
public class MassExorcism : Action {

	private Dice damage;
	private int radius;
	private int purgeLimit;
	private bool scales;

	public MassExorcism(Dice damage, int radius, int purgeLimit, bool scales, float duration) {
		this.damage = damage;
		this.radius = radius;
		this.purgeLimit = purgeLimit;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied so the level's shared dice stay unchanged.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Vector3 pos = actor.transform.position;
		foreach (Actor foe in actor.VisibleHostiles()) {
			if (foe.stats.hp.currentValue <= purgeLimit) {
				if (actor.visibility.playerVisible || foe.visibility.playerVisible) {
					EventManager.TriggerEvent("log", new Dictionary<string, object> {
						{"message", "_subject _verb exorcised."},
						{"_subject", foe.GetName()},
						{"_verb", "are|is"}
					});
				}
				foe.TakeDamage(this, actor, foe.stats.hp.currentValue, Attack.DamageType.Other);
			} else {
				Vector3 foePos = foe.transform.position;
				// Square radius: 2 reaches every tile up to two steps away, diagonals included.
				if (Mathf.Abs(foePos.x - pos.x) <= radius && Mathf.Abs(foePos.y - pos.y) <= radius) {
					Attack attack = new Attack(damage.Roll(), actor.stats.ToHit(), Attack.DamageType.Other);
					attack.Perform(this, actor, foe);
				}
			}
		}
		return Succeed();
	}
}
