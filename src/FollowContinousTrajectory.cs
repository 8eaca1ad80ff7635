using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Flies its object (a projectile, a dashing figure) along a trajectory, tile after tile in equal
/// time, starting one tile before the first (where the shooter stands). Before entering a tile
/// with an actor it asks onObstacle(actor, index of the last tile reached, -1 before the first);
/// true stops the flight there, false lets it fly on. At the end of a flight nothing stopped, the
/// end callback is called. Either way the object is then destroyed, unless it was told to stay.
/// </summary>
public class FollowContinousTrajectory : MonoBehaviour {
	private Vector2[] trajectory;
	private float tileTime;
	private System.Func<Actor, int, bool> onObstacle;
	private bool stayAtTheEnd;
	private Level level;
	private UnityAction onReachedTheEnd;

	private Vector3 start;
	private float elapsed;
	/// <summary>
	/// The next tile to enter.
	/// </summary>
	private int next;
	private bool flying;

	/// <summary>
	/// time is for the whole trajectory; stayAtTheEnd keeps the object where it stopped.
	/// </summary>
	public void Init(Vector2[] trajectory, float time, System.Func<Actor, int, bool> onObstacle, bool stayAtTheEnd, Level level) {
		this.trajectory = trajectory;
		this.tileTime = trajectory.Length > 0 ? time / trajectory.Length : 0f;
		this.onObstacle = onObstacle;
		this.stayAtTheEnd = stayAtTheEnd;
		this.level = level;

		// The start mirrors the second tile over the first: the tile before the line.
		if (trajectory.Length > 1) {
			start = new Vector3(2 * trajectory[0].x - trajectory[1].x, 2 * trajectory[0].y - trajectory[1].y, 0);
		} else if (trajectory.Length == 1) {
			start = trajectory[0];
		}
		transform.position = start;
		elapsed = 0f;
		next = 0;
		flying = true;
	}

	/// <summary>
	/// Turns the object to point along the flight (its art points right).
	/// </summary>
	public void SetDirectional() {
		if (trajectory.Length == 0) {
			return;
		}
		Vector3 end = trajectory[trajectory.Length - 1];
		float angle = (float)System.Math.Atan2(end.y - start.y, end.x - start.x) * 180f / Mathf.PI;
		transform.localRotation = Quaternion.AngleAxis(angle, new Vector3(0, 0, 1));
	}

	public void SetOnReachedTheEnd(UnityAction callback) {
		onReachedTheEnd = callback;
	}

	void Update() {
		if (!flying) {
			return;
		}
		elapsed += Time.deltaTime;

		// Tile i is entered halfway from the one before it, at (i + 0.5) tile times.
		while (next < trajectory.Length && elapsed >= (next + 0.5f) * tileTime) {
			Actor actor = level.ActorAt(trajectory[next]);
			if (actor != null && onObstacle(actor, next - 1)) {
				transform.position = next > 0 ? (Vector3)trajectory[next - 1] : start;
				Land();
				return;
			}
			next++;
		}

		if (elapsed >= trajectory.Length * tileTime) {
			if (trajectory.Length > 0) {
				transform.position = trajectory[trajectory.Length - 1];
			}
			Land();
			if (onReachedTheEnd != null) {
				onReachedTheEnd();
			}
			return;
		}

		// Between the centres of the tile before and the tile after.
		float along = elapsed / tileTime;
		int reached = (int)along;
		Vector3 from = reached > 0 ? (Vector3)trajectory[reached - 1] : start;
		transform.position = Vector3.Lerp(from, trajectory[reached], along - reached);
	}

	private void Land() {
		flying = false;
		if (!stayAtTheEnd) {
			Destroy(gameObject);
		}
	}
}
