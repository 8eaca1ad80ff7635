/*
 * Food effect that builds a TofuDefense from its prefab through StatusEffectIndex, initialises it
 * with bonusDefense and duration, and adds it to the actor.
 */
using UnityEngine;

public class TofuEffect : FoodEffect {
	public GameObject tofuDefense;
	public int bonusDefense;
	public int duration;
	
	public override void AffectActor(Actor actor)
	{
		TofuDefense tofuEffect = (TofuDefense)StatusEffectIndex.MakeStatusEffect(tofuDefense);
		tofuEffect.Init(bonusDefense, duration);

		actor.GetComponent<ActiveEffects>().AddStatusEffect(tofuEffect);
	}
}
