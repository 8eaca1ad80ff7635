/*
 * Throws a fireball along a precomputed trajectory, attacking the actors in its path and, on a
 * hit, setting the target burning half the time. When the player can see the trajectory, a
 * projectile object flies it and the attack runs in its per-obstacle callback. Otherwise the
 * trajectory is walked at once, with the same attack logic in OnFireHit.
 */
using UnityEngine;

public class ConjureFire : Action {

	/// <summary>
	/// Seconds of flight per trajectory cell: an 8-cell path flies for 8 * 0.075 = 0.6 s.
	/// </summary>
	public static float FLYING_TIME = .075f;

	public Vector2[] trajectory;

	private GameObject fireball;
	private Dice fireballDamage;
	private int fireballToHit;
	private GameObject onFireEffect;
	private Dice onFireDamage;
	private int onFireTurns;
	private bool scales;

	private int currentToHit;

	public ConjureFire (GameObject fireball, Dice fireballDamage, int fireballToHit, GameObject onFireEffect, Dice onFireDamage, int onFireTurns, bool scales, float duration) {
		this.fireball = fireball;
		this.fireballDamage = fireballDamage;
		this.fireballToHit = fireballToHit;
		this.onFireEffect = onFireEffect;
		this.onFireDamage = onFireDamage;
		this.onFireTurns = onFireTurns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform () {
		if (scales) {
			int scalingNumber = actor.characterProgression.AbilityScalingNumber();
			fireballDamage = new Dice(fireballDamage);
			fireballDamage.shift += scalingNumber;
			onFireTurns += scalingNumber;
		}
		// Stored in a field so that the callback, which may run after this method, and OnFireHit
		// use the same value.
		currentToHit = fireballToHit + actor.stats.ToHit();
		if (game.SeenByThePlayer(trajectory)) {
			GameObject newFireball = Object.Instantiate(fireball, Vector3.zero, Quaternion.identity);
			FollowContinousTrajectory followComponent = newFireball.GetComponent<FollowContinousTrajectory>();
			float flyTime = trajectory.Length*FLYING_TIME;
			followComponent.Init(trajectory, flyTime, (Actor obstacle, int trajectoryIndex) => {
				Attack directAttack = new Attack(fireballDamage.Roll(), currentToHit, true);
				Attack.Info info = directAttack.Perform(this, actor, obstacle);
				// Random.value < .5 gives a hit target a 50% chance to start burning for
				// onFireTurns turns.
				if (info.hit && Random.value < .5f) {
					DamageEachTurn burning = (DamageEachTurn)StatusEffectIndex.MakeStatusEffect(onFireEffect);
					burning.Init(actor, onFireDamage, onFireTurns);
					obstacle.GetComponent<ActiveEffects>().AddStatusEffect(burning);
				}
				return info.hit;
			}, false, actor.game.level);
			followComponent.SetDirectional();
		} else {
			Actor obstacle = null;
			foreach (Vector2 position in trajectory) {
				obstacle = game.level.ActorAt(position);
				// A miss lets the fireball keep going, and the first actor actually hit ends the
				// walk.
				if (obstacle != null && OnFireHit(obstacle)) {
					break;
				}
			}
		}
		return Succeed();
	}

	private bool OnFireHit (Actor obstacle) {
		Attack directAttack = new Attack(fireballDamage.Roll(), currentToHit, true);
		Attack.Info info = directAttack.Perform(this, actor, obstacle);
		if (info.hit && Random.value < .5f) {
			DamageEachTurn burning = (DamageEachTurn)StatusEffectIndex.MakeStatusEffect(onFireEffect);
			burning.Init(actor, onFireDamage, onFireTurns);
			obstacle.GetComponent<ActiveEffects>().AddStatusEffect(burning);
		}
		return info.hit;
	}

}
