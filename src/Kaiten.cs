using UnityEngine;

/// <summary>
/// A spin that strikes every actor on the trajectory's tiles, allies spared; each one hit is left
/// paralyzed for count turns.
/// </summary>
public class Kaiten : Action {
	public Vector2[] trajectory;

	private GameObject paralyzedEffect;
	private Dice damage;
	private int count;

	public Kaiten(GameObject paralyzedEffect, Dice damage, int count, float duration) {
		this.paralyzedEffect = paralyzedEffect;
		this.damage = damage;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		foreach (Vector2 tile in trajectory) {
			Actor victim = level.ActorAt(tile);
			if (victim == null || Constants.FACTIONS_RELATIONS[actor.Team, victim.Team] == Constants.O) {
				continue;
			}
			Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
			Attack.Info info = attack.Perform(this, actor, victim);
			if (info.hit) {
				Paralyzed paralyzed = (Paralyzed)StatusEffectIndex.MakeStatusEffect(paralyzedEffect);
				paralyzed.Init(actor, count);
				victim.GetComponent<ActiveEffects>().AddStatusEffect(paralyzed);
			}
		}
		// The spin is spent even when nobody stood around.
		return Succeed();
	}
}
