/*
 * Strikes the actor on one chosen tile. If that actor takes damage and survives, it is knocked up
 * to MAX_DISTANCE tiles away from the attacker and paralysed if it travels more than one tile.
 * OnPerform resolves the attack and builds the knockback path. Push then slides the target along
 * that path as a coroutine on animatedAction and records the move in the level only when the slide
 * ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OniStrike : Action {
	public Vector2 placement;
	private AnimatedAction animatedAction;
	private GameObject paralyzedEffect;
	private Dice damage;
	private int count;
	private AudioClip sfx;
	private ArrayUtil arrayUtil;
	private bool scales;

	private static int MAX_DISTANCE = 3;

	public OniStrike(
			AnimatedAction animatedAction,
			GameObject paralyzedEffect,
			Dice damage, 
			int count, 
			AudioClip sfx,
			bool scales,
			float duration) {
		this.animatedAction = animatedAction;
		this.paralyzedEffect = paralyzedEffect;
		this.damage = damage;
		this.count = count;
		this.sfx = sfx;
		this.scales = scales;
		// Half a second is added to the clip duration; the waits in Push add up to about 0.25
		// seconds whatever the path length.
		this.duration = duration + 0.5f;		
		arrayUtil = new ArrayUtil();		
	}

	public override ActionResult OnPerform() {
		if (scales) {
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Level level = actor.game.level;
		Actor target = level.ActorAt(placement);
		if (target != null) {
			Attack attack = new Attack(damage.Roll(), actor.stats.ToHit());
			Attack.Info info = attack.Perform(this, actor, target);
			if (info.hit) {
				EventManager.TriggerEventOneArg("play sfx", sfx);
			}
			if (info.damage > 0) {
				// Knockback needs the target to be unable to die or to have more hp left than the
				// damage dealt.
				if (!target.status.canDie || info.damage < target.stats.hp.currentValue) {
					Vector3 start = actor.transform.position;
					Vector3 end = target.transform.position;
					Vector3 dir = end - start;
					Ray ray = new Ray();
					ray.SetBorders(0, 0, level.width, level.height);
					// The line runs from the target along the attack offset scaled by
					// MAX_DISTANCE, and is clipped to the level bounds and map. For example, an
					// attacker at (4,4) and a target at (5,4) give a line toward (8,4).
					Vector2[] path = ray.Restrict(
						Brezenham.MakeLine(end, new Vector3(end.x + MAX_DISTANCE * dir.x, end.y + MAX_DISTANCE * dir.y, 0), true), 
						level.mapLayer,
						false);

					if (path.Length > 0) {
						Vector2 lastStep = path[path.Length - 1];
						// A non-traversable last tile is dropped so the target stops before it,
						// and RestrictWithActors then shortens the path where actors stand.
						if (!level.mapLayer[(int)lastStep.y, (int)lastStep.x].traversable) {
							path = arrayUtil.Sub(path, 0, path.Length - 1);
						}	
					}
					path = ray.RestrictWithActors(path, level);

					if (path.Length > 0) {
						animatedAction.StartCoroutine(Push(target, path));
					}
				}
			}
		}
		return Succeed();
	}

    public IEnumerator Push(Actor target, Vector2[] path) {
		int pushSteps = 5;
		// Five interpolation steps per tile share 0.25 seconds, so a three-tile path waits 15
		// times for about 0.0167 seconds each.
		float waitTime = 0.25f / (path.Length * pushSteps);
		Vector3 initialPosition = target.transform.position;
		int step = 0;
		Vector3 start = initialPosition;
		Vector3 destination = path[step];
		do {
			for (int pushStep = 1; pushStep <= pushSteps; pushStep++) {
				target.transform.position = Vector3.Lerp(start, destination, (float)pushStep / (float)pushSteps);
				yield return new WaitForSeconds(waitTime);
			}
			start = destination;
			step++;
			if (step < path.Length) {
				destination = path[step];
			}
		} while (step < path.Length);

		actor.game.level.MoveActor(initialPosition, target.transform.position, true);
		if (path.Length > 1) {
			Paralyzed paralyzed = (Paralyzed)StatusEffectIndex.MakeStatusEffect(paralyzedEffect);
			paralyzed.Init(null, count);
			target.GetComponent<ActiveEffects>().AddStatusEffect(paralyzed);
		}
	}
}
