/*
 * Silences the actor on placement, which is set before performing: when an actor is there and
 * Random.value is at or below chance, a Silenced status tied to the caster for count is added, and
 * misses still succeed.
 */
using UnityEngine;

public class BindingOfSilence : Action {
	public Vector2 placement;
	private GameObject silencedEffect;
	private float chance;
	private int count;

	public BindingOfSilence(GameObject silencedEffect, float chance, int count, float duration) {
		this.silencedEffect = silencedEffect;
		this.chance = chance;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Actor target = level.ActorAt(placement);
		if(target != null && Random.value <= chance) {
			Silenced silenced = (Silenced)StatusEffectIndex.MakeStatusEffect(silencedEffect);
			silenced.Init(actor, count);
			target.GetComponent<ActiveEffects>().AddStatusEffect(silenced);
		}
		return Succeed();
	}
}
