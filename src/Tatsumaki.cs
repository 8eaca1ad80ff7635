using UnityEngine;

/// <summary>
/// A whirlwind around the user: every actor on the eight tiles around it, allies spared, is struck
/// with the damage, and the wind leaves the user hasted for some turns.
/// </summary>
public class Tatsumaki : Action {
	private GameObject hastedEffect;
	private Dice damage;
	private int turns;

	public Tatsumaki(GameObject hastedEffect, Dice damage, int turns, float duration) {
		this.hastedEffect = hastedEffect;
		this.damage = damage;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Vector3 position = actor.transform.position;
		int[,] ring = FOV.SquareBorder((int)position.x, (int)position.y, 1);
		for (int i = 0, count = ring.GetLength(0); i < count; i++) {
			Actor victim = level.ActorAt(new Vector3(ring[i, 0], ring[i, 1], 0));
			if (victim != null && Constants.FACTIONS_RELATIONS[actor.Team, victim.Team] != Constants.O) {
				Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
				attack.Perform(this, actor, victim);
			}
		}

		Hasted hasted = (Hasted)StatusEffectIndex.MakeStatusEffect(hastedEffect);
		hasted.Init(actor, turns);
		actor.GetComponent<ActiveEffects>().AddStatusEffect(hasted);
		return Succeed();
	}
}
