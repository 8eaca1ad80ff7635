/*
 * Attacks the actor at placement and heals the attacker by the damage dealt. Any hit plays a
 * sound, and the drain is logged when the attacker is visible to the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lifesteal : Action {

	public Vector2 placement;

	private Dice damage;
	private AudioClip sfx;
	private bool scales;

	public Lifesteal (Dice damage, AudioClip sfx, bool scales, float duration) {
		this.damage = damage;
		this.sfx = sfx;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform () {
		if (scales) {
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}
		Level level = actor.game.level;
		Actor victim = level.ActorAt(placement);
		// An empty target tile still counts as a successful action.
		if (victim != null) {
			Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
			Attack.Info info = attack.Perform(this, actor, victim);
			if (info.hit) {
				EventManager.TriggerEventOneArg("play sfx", sfx);
			}
			// A hit that deals no damage plays the sound but heals nothing.
			if (info.damage > 0) {
				actor.stats.hp.Change(info.damage);
				if (actor.visibility.playerVisible) {
					string subject = actor.GetName();
					string victimName = victim.GetName();
					// If the victim is the player, the log reads "your life force"; otherwise it
					// reads, for example, "Rat's life force".
					string possessive = victimName.Equals(PlayerBrain.PLAYER_NAME) ? "your" : victimName + "'s";
					EventManager.TriggerEvent("log", new Dictionary<string, object>{{"message", "_subject _verb _poss life force."}, {"_subject", subject}, {"_verb", "absorb|absorbs"}, {"_poss", possessive}});
				}
			}
		}
		return Succeed();
	}

}
