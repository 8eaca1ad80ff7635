/*
 * Pacifies and silences every actor on the given trajectory whose team relation to the caster's
 * team is not Constants.O, giving both statuses the same count and tying them to the caster.
 */
using UnityEngine;

public class UltimateBinding : Action {
	public Vector2[] trajectory;
	private GameObject pacifiedEffect;
	private GameObject silencedEffect;
	private int count;

	public UltimateBinding(GameObject pacifiedEffect, GameObject silencedEffect, int count, float duration) {
		this.pacifiedEffect = pacifiedEffect;
		this.silencedEffect = silencedEffect;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Actor target;
		foreach(Vector2 position in trajectory) {
			target = level.ActorAt(position);
			// Empty tiles are skipped; the relation table is indexed by caster team first, then
			// target team.
			if(target != null && Constants.FACTIONS_RELATIONS[actor.brain.GetTeam(), target.brain.GetTeam()] != Constants.O) {
				ActiveEffects effects = target.GetComponent<ActiveEffects>();
				Pacified pacified = (Pacified)StatusEffectIndex.MakeStatusEffect(pacifiedEffect);
				pacified.Init(actor, count);
				effects.AddStatusEffect(pacified);
				Silenced silenced = (Silenced)StatusEffectIndex.MakeStatusEffect(silencedEffect);
				silenced.Init(actor, count);
				effects.AddStatusEffect(silenced);
			}
		}
		return Succeed();
	}
}
