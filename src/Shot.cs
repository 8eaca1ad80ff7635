using UnityEngine;

/// <summary>
/// A missile (a shuriken, an arrow of ki, foxfire, an icicle) flies along the trajectory and
/// strikes the first actor it hits; a miss flies on.
/// </summary>
public class Shot : Action {
	/// <summary>
	/// Seconds of flight per trajectory tile.
	/// </summary>
	public static float FLYING_TIME = .05f;

	public Vector2[] trajectory;

	private GameObject missile;
	private Dice damage;
	private bool scales;

	public Shot(GameObject missile, Dice damage, bool scales, float duration) {
		this.missile = missile;
		this.damage = damage;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied so the level's shared dice stay unchanged.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		// The flight is shown only when the player can see the path; otherwise the hits are
		// worked out at once.
		if (game.SeenByThePlayer(trajectory)) {
			GameObject goMissile = Object.Instantiate(missile, Vector3.zero, Quaternion.identity);
			FollowContinousTrajectory follow = goMissile.GetComponent<FollowContinousTrajectory>();
			follow.Init(trajectory, trajectory.Length * FLYING_TIME, (Actor obstacle, int trajectoryIndex) => {
				return OnHit(obstacle);
			}, false, game.level);
			follow.SetDirectional();
		} else {
			foreach (Vector2 point in trajectory) {
				Actor obstacle = game.level.ActorAt(point);
				if (obstacle != null && OnHit(obstacle)) {
					break;
				}
			}
		}

		return Succeed();
	}

	/// <summary>
	/// True when the missile hit and stops there.
	/// </summary>
	private bool OnHit(Actor obstacle) {
		Attack attack = new Attack(damage.Roll(), actor.stats.ToHit(), true);
		return attack.Perform(this, actor, obstacle).hit;
	}
}
