/*
 * Breathes fire along a line of tiles, damaging each actor on it and possibly setting it burning.
 * When the player can see the line, it spawns a breath sprite turned toward the first tile. It
 * then schedules one fire cloud per tile as coroutines on animatedAction, and each cloud strikes
 * whatever stands on its tile when it appears. When the player cannot see the line, every tile is
 * resolved at once. trajectory must be assigned before OnPerform runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BreathFire : Action {
	public Vector2[] trajectory;

	private AnimatedAction animatedAction;
	private GameObject fireBreath, fireCloud, burningEffect;
	private Dice fireDamage;
	private float fireDelay, fireCloudLifeSpan;
	private int burnDuration;
	private bool scales;

	public BreathFire(
			AnimatedAction animatedAction,
			GameObject fireBreath,
			GameObject fireCloud, 
			GameObject burningEffect,
			Dice fireDamage, 
			float fireDelay, 
			float fireCloudLifeSpan, 
			int burnDuration,
			bool scales,
			float duration) {
		this.animatedAction = animatedAction;
		this.fireBreath = fireBreath;
		this.fireCloud = fireCloud;
		this.burningEffect = burningEffect;
		this.fireDamage = fireDamage;
		this.fireDelay = fireDelay;
		this.fireCloudLifeSpan = fireCloudLifeSpan;
		this.burnDuration = burnDuration;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			int scalingNumber = actor.characterProgression.AbilityScalingNumber();
			// At max level the progression scaling number is added both to the damage shift and to
			// the burn turns.
			fireDamage = new Dice(fireDamage);
			fireDamage.shift += scalingNumber;
			burnDuration += scalingNumber;
		}

		if (game.SeenByThePlayer(trajectory)) {
			GameObject goBreath = Object.Instantiate(fireBreath, trajectory[0], Quaternion.identity);
			if (!actor.facingRight) {
				goBreath.transform.localScale = new Vector3(-1, 1, 1);
			}

			// Only the vertical sign of the offset from the actor to the first tile matters. A
			// tile above rotates the sprite 90 degrees toward the facing side, a tile below
			// rotates it the other way, and a level tile keeps the default.
			Vector2 initialDir = trajectory[0] - new Vector2(actor.transform.position.x, actor.transform.position.y);

			if (initialDir.y > 0) {
				int z = actor.facingRight ? 90 : -90;
				goBreath.transform.localRotation = 
					Quaternion.AngleAxis(z, new Vector3(0, 0, 1));
			} else if (initialDir.y < 0) {
				int z = actor.facingRight ? -90 : 90;
				goBreath.transform.localRotation = 
					Quaternion.AngleAxis(z, new Vector3(0, 0, 1));
			}

			Effect effect = goBreath.GetComponent<Effect>();
			effect.Init(actor, actor.game.level);

			// Tile i-1 gets its cloud after fireDelay * i. With fireDelay 0.05 and four tiles the
			// clouds appear at 0.05, 0.10, 0.15 and 0.20 seconds, and the event below reports
			// 0.20, the time of the last cloud.
			for (int i = 1; i <= trajectory.Length; i++) {
				animatedAction.StartCoroutine(MakeFire(fireDelay * i, trajectory[i - 1]));
			}

			EventManager.TriggerEventOneArg(
				"side effect",
				fireDelay * trajectory.Length);
		} else {
			Actor victim = null;
			foreach (Vector2 point in trajectory) {
				victim = game.level.ActorAt(point);
				if (victim != null) {
					OnFireHit(victim);
				}
			}
		}

		return Succeed();
	}

	public IEnumerator MakeFire(float delay, Vector3 pos) {		
		yield return new WaitForSeconds(delay);
		BriefCloud fc = EffectIndex.MakeEffect(fireCloud, pos).GetComponent<BriefCloud>();
		fc.lifespan = fireCloudLifeSpan;
		fc.Init(actor, actor.game.level);

		Actor victim = actor.game.level.ActorAt(pos);
		if (victim != null) {
			OnFireHit(victim);
		}
	}

	private void OnFireHit(Actor victim) {
		Attack attack = new Attack(fireDamage.Roll(), actor.stats.ToHit(), true);
		int damage = attack.Perform(this, actor, victim).damage;

		// Burning is added only when the hit dealt positive damage and burnDuration is positive;
		// it ticks with Dice(1, 1) for burnDuration turns.
		if (damage > 0 && burnDuration > 0) {
			DamageEachTurn statusEffect = 
				(DamageEachTurn)StatusEffectIndex.MakeStatusEffect(burningEffect);
			statusEffect.Init(actor, new Dice(1, 1), burnDuration);
			victim.GetComponent<ActiveEffects>().AddStatusEffect(statusEffect);
		}
	}
}
