using UnityEngine;

/// <summary>
/// The beam flies the whole trajectory and strikes every actor on it, hit or miss.
/// </summary>
public class AuraRailgun : Action {
	/// <summary>
	/// Seconds of flight per trajectory tile.
	/// </summary>
	public static float FLYING_TIME = .03f;

	public Vector2[] trajectory;

	private GameObject shot;
	private Dice damage;
	private bool scales;

	public AuraRailgun(GameObject shot, Dice damage, bool scales, float duration) {
		this.shot = shot;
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
			GameObject goShot = Object.Instantiate(shot, Vector3.zero, Quaternion.identity);
			FollowContinousTrajectory follow = goShot.GetComponent<FollowContinousTrajectory>();
			// Returning false lets the beam fly on through whoever it met.
			follow.Init(trajectory, trajectory.Length * FLYING_TIME, (Actor obstacle, int trajectoryIndex) => {
				OnHit(obstacle);
				return false;
			}, false, game.level);
			follow.SetDirectional();
		} else {
			foreach (Vector2 point in trajectory) {
				Actor obstacle = game.level.ActorAt(point);
				if (obstacle != null) {
					OnHit(obstacle);
				}
			}
		}

		return Succeed();
	}

	private void OnHit(Actor obstacle) {
		Attack attack = new Attack(damage.Roll(), actor.stats.ToHit(), true);
		attack.Perform(this, actor, obstacle);
	}
}
