/*
 * Applies a freezing status effect to whatever actor stands on the placement tile, built from the
 * stored damage, slowdown and count. The animated wrapper sets placement before this runs.
 */
using System.Collections.Generic;
using UnityEngine;
using Dictionary = System.Collections.Generic.Dictionary<string, object>;


public class FreezingHug: Action {
	public Vector2 placement;
	
	private GameObject freezingEffect;
	private int damage;
	private int slowdown;
	private int count;
	private bool scales;
	
	public FreezingHug(GameObject freezingEffect, int damage, int slowdown, int count, bool scales, float duration) { 
		this.freezingEffect = freezingEffect;
		this.damage = damage;
		this.slowdown = slowdown;
		this.count = count;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform()
	{
		// When scaling is on, the ability scaling number from the actor's progression is added to
		// count before the effect is built.
		if(scales) {
			count += actor.characterProgression.AbilityScalingNumber();
		}
		Level level = actor.game.level;
		Actor target = level.ActorAt(placement);
		if(target != null) {
			Freezing freezing = StatusEffectIndex.MakeStatusEffect(freezingEffect) as Freezing;
			freezing.Init(actor, damage, slowdown, count);
			target.GetComponent<ActiveEffects>().AddStatusEffect(freezing);
		}
		return Succeed();
	}
}
