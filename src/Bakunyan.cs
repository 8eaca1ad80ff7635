using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A cat of fire flies along the trajectory and bursts on the first actor in its way, or on the
/// last tile. The burst strikes every actor within radius (a square) of that tile, the thrower
/// included; it cannot be dodged, though armour still counts.
/// </summary>
public class Bakunyan : Action {
	/// <summary>
	/// Seconds of flight per trajectory tile.
	/// </summary>
	public static float FLYING_TIME = .06f;

	public Vector2[] trajectory;

	private GameObject bakunyan;
	private GameObject explosion;
	private Dice damage;
	private int radius;
	private bool scales;

	public Bakunyan(GameObject bakunyan, GameObject explosion, Dice damage, int radius, bool scales, float duration) {
		this.bakunyan = bakunyan;
		this.explosion = explosion;
		this.damage = damage;
		this.radius = radius;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied so the level's shared dice stay unchanged.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		// The flight is shown only when the player can see the path; otherwise the burst is
		// worked out at once.
		if (game.SeenByThePlayer(trajectory)) {
			GameObject goBakunyan = Object.Instantiate(bakunyan, Vector3.zero, Quaternion.identity);
			FollowContinousTrajectory follow = goBakunyan.GetComponent<FollowContinousTrajectory>();
			follow.Init(trajectory, trajectory.Length * FLYING_TIME, (Actor obstacle, int trajectoryIndex) => {
				Burst(obstacle.transform.position);
				// It bursts on whoever it meets.
				return true;
			}, false, game.level);
			follow.SetOnReachedTheEnd(() => {
				Burst(trajectory[trajectory.Length - 1]);
			});
			follow.SetDirectional();
		} else {
			Vector3 center = trajectory[trajectory.Length - 1];
			foreach (Vector2 point in trajectory) {
				if (game.level.ActorAt(point) != null) {
					center = point;
					break;
				}
			}
			Burst(center);
		}

		return Succeed();
	}

	private void Burst(Vector3 center) {
		Level level = game.level;
		bool seen = game.SeenByThePlayer(center);

		// The actors are gathered first, since a blow may kill one and take it off the level.
		List<Actor> victims = new List<Actor>();
		foreach (Actor other in level.GetActors()) {
			Vector3 pos = other.transform.position;
			if (Mathf.Abs(pos.x - center.x) <= radius && Mathf.Abs(pos.y - center.y) <= radius) {
				victims.Add(other);
			}
		}

		if (seen) {
			for (int y = (int)center.y - radius; y <= (int)center.y + radius; y++) {
				for (int x = (int)center.x - radius; x <= (int)center.x + radius; x++) {
					if (x < 0 || y < 0 || x >= level.width || y >= level.height || level.mapLayer[y, x] == null) {
						continue;
					}
					BriefCloud cloud = (BriefCloud)EffectIndex.MakeEffect(explosion, new Vector3(x, y, 0));
					cloud.Init(actor, level);
				}
			}
		}

		foreach (Actor victim in victims) {
			if (!victim.status.isDead) {
				Attack attack = new Attack(damage.Roll(), Attack.MAX_TO_HIT, true);
				attack.Perform(this, actor, victim);
			}
		}
	}
}
