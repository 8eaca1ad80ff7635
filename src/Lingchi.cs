using UnityEngine;

/// <summary>
/// A flurry of small cuts at whoever stands on the placement tile, each rolled as its own attack,
/// until the cuts run out or the victim dies.
/// </summary>
public class Lingchi : Action {
	public Vector2 placement;

	private Dice damage;
	private int cuts;

	public Lingchi(Dice damage, int cuts, float duration) {
		this.damage = damage;
		this.cuts = cuts;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		// OnTargetSelected only accepts tiles with an actor.
		Actor target = actor.game.level.ActorAt(placement);
		for (int i = 0; i < cuts && !target.status.isDead; i++) {
			Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
			attack.Perform(this, actor, target);
		}
		return Succeed();
	}
}
