using UnityEngine;

/// <summary>
/// A cutting gust along the trajectory: it strikes the first actor on its way, as a ranged attack.
/// </summary>
public class Kazekiri : Action {
	public Vector2[] trajectory;

	private Dice damage;

	public Kazekiri(Dice damage, float duration) {
		this.damage = damage;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		foreach (Vector2 tile in trajectory) {
			Actor victim = level.ActorAt(tile);
			if (victim != null) {
				Attack attack = new Attack(damage.Roll(), actor.stats.ToHit(), true);
				attack.Perform(this, actor, victim);
				break;
			}
		}
		// A gust that meets nobody still spends the turn.
		return Succeed();
	}
}
