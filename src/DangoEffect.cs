/*
 * Food effect that changes the actor's hp by the configured hp amount.
 */
using UnityEngine;

public class DangoEffect : FoodEffect {
	public int hp;

	public override void AffectActor(Actor actor)
	{
		actor.stats.hp.Change(hp);
	}
}
