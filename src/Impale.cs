/*
 * Dashes the actor along a line of tiles and strikes the actor it meets, adding damage for the
 * distance covered and possibly causing bleeding. When the player can see the line, a tackling
 * sprite follows the trajectory and calls AfterTravel on an obstacle or at the end. When the
 * player cannot see it, the line is resolved at once. AfterTravel performs the attack, then moves
 * the actor to the last traversable tile it reached and refreshes paths and visibility.
 */
using UnityEngine;
using UnityEngine.Events;

public class Impale : Action {
	public static float FLYING_TIME = 0.02f;

	public Vector2[] trajectory;

	private GameObject tacklingOni;
	private GameObject bleedingEffect;
	private Dice damage;
	private int bleedingTurns;
	private AudioClip sfx;
	private bool scales;

	public Impale(
			GameObject tacklingOni,
			GameObject bleedingEffect,
			Dice damage,
			int bleedingTurns,
			AudioClip sfx,
			bool scales,
			float duration) {
		this.tacklingOni = tacklingOni;
		this.bleedingEffect = bleedingEffect;
		this.damage = damage;
		this.bleedingTurns = bleedingTurns;
		this.sfx = sfx;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			int scalingNumber = actor.characterProgression.AbilityScalingNumber();
			damage = new Dice(damage);
			damage.shift += scalingNumber;
			bleedingTurns += scalingNumber;
		}

		if (game.SeenByThePlayer(trajectory)) {
			// The actor's visibility is set to (true, false, true) here, and AfterTravel sets it
			// back to (true, true, true).
			actor.visibility.SetVisibility(true, false, true);

			GameObject toniGo = Object.Instantiate(tacklingOni, Vector3.zero, Quaternion.identity);			
			if (!actor.facingRight) {
				toniGo.transform.localScale = new Vector3(-1, 1, 1);
			}

			FollowContinousTrajectory toniFollowTraj = toniGo.GetComponent<FollowContinousTrajectory>();

			// Travel takes 0.02 seconds per tile, so a 5-tile line takes 0.1 seconds; the obstacle
			// callback returns whether the attack hit.
			toniFollowTraj.Init(
				trajectory, 
				trajectory.Length * Impale.FLYING_TIME,
				(Actor obstacle, int trajectoryIndex) => {
					return AfterTravel(obstacle, trajectoryIndex);
				},
				false,
				actor.game.level);
			toniFollowTraj.SetOnReachedTheEnd(() => {
				AfterTravel(null, trajectory.Length - 1);
			});

		
		} else {
			Actor victim = null;
			int trajectoryIndex = 0;
			bool hit = false;
			// Off screen, every actor on the line is struck, each with its own index bonus. As on
			// screen, the index given is the last tile reached before the victim.
			foreach (Vector2 point in trajectory) {
				victim = game.level.ActorAt(point);
				if (victim != null) {
					AfterTravel(victim, trajectoryIndex - 1);
					hit = true;
				}
				trajectoryIndex++;
			}
			// With nobody on the line the actor still moves, landing on the last tile.
			if (!hit) {
				AfterTravel(null, trajectory.Length - 1);
			}
		}

		return Succeed();
	}

	private bool AfterTravel(Actor target, int trajectoryIndex) {
		// Both the bonus and the move need a line longer than one tile and an index of at least 0.
		// A victim met after tile 2 takes the roll + 3. A victim on the first tile gives index -1,
		// so no bonus and no move.
		bool multiTrajectory = trajectory.Length > 1 && trajectoryIndex >= 0;
		int bonus = 0;
		if (multiTrajectory) {
			bonus = trajectoryIndex + 1;
		}

		Attack.Info info = Attack.Info.Miss;

		if (target != null) { // had target
			Attack attack = new Attack(this.damage.Roll() + bonus, Attack.MAX_TO_HIT);			
			info = attack.Perform(this, actor, target);
			int damage = info.damage;

			if (damage > 0 && bleedingTurns > 0) {
				Bleeding bleeding = (Bleeding)StatusEffectIndex.MakeStatusEffect(bleedingEffect);
				bleeding.Init(actor, 1, 2, bleedingTurns);
				target.GetComponent<ActiveEffects>().AddStatusEffect(bleeding);
			}

			if (actor.visibility.inFov || target.visibility.inFov) {
				if (info.hit) {
					EventManager.TriggerEventOneArg("play sfx", sfx);
				} else {
					actor.SendMessage("OnSoundEvent", SoundGenerator.Sounds.Miss, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
		if (multiTrajectory) {
			Vector2 lastPoint = trajectory[trajectoryIndex];
			// Steps back along the line while the tile is not traversable, so the actor lands on
			// the last open tile at or before the stopping index.
			while (!game.level.mapLayer[(int)lastPoint.y, (int)lastPoint.x].traversable) {
				lastPoint = trajectory[--trajectoryIndex];
			}
			// Visibility is marked dirty before the move and paths are rebuilt after it, so both
			// follow the new position.
			game.level.DirtyUnitVisibility();
			actor.SetPosition(lastPoint);
			game.level.RegeneratePathsAroundPoint(lastPoint);
			if (actor.brain.IsPlayer()) {
				game.level.RefreshVisibility(actor.fov);
			}
		}

		actor.visibility.SetVisibility(true, true, true);
		return info.hit;
	}
}
