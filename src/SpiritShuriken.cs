using UnityEngine;

/// <summary>
/// A shuriken flies along the trajectory and strikes the first actor it hits; a miss flies on.
/// </summary>
public class SpiritShuriken : Action {
	/// <summary>
	/// Seconds of flight per trajectory tile.
	/// </summary>
	public static float FLYING_TIME = .05f;

	public Vector2[] trajectory;

	private GameObject shuriken;
	private Dice damage;
	private bool scales;

	public SpiritShuriken(GameObject shuriken, Dice damage, bool scales, float duration) {
		this.shuriken = shuriken;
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
			GameObject goShuriken = Object.Instantiate(shuriken, Vector3.zero, Quaternion.identity);
			FollowContinousTrajectory follow = goShuriken.GetComponent<FollowContinousTrajectory>();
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
	/// True when the shuriken hit and stops there.
	/// </summary>
	private bool OnHit(Actor obstacle) {
		Attack attack = new Attack(damage.Roll(), actor.stats.ToHit(), true);
		return attack.Perform(this, actor, obstacle).hit;
	}
}
