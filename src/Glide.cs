using System.Collections;
using UnityEngine;

/// <summary>
/// Karakasa's glide: flies along the trajectory, over anything that can be shot across, and lands
/// on the last tile it can stand on before the first actor or tile that stops the flight. The
/// move itself is immediate; on screen the figure is seen sliding there, FLYING_TIME per tile.
/// </summary>
public class Glide : Action {
	/// <summary>
	/// Seconds of flight per tile.
	/// </summary>
	public static float FLYING_TIME = 0.05f;

	public Vector2[] trajectory;

	public Glide(float duration) {
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = game.level;
		int landing = -1;
		for (int i = 0; i < trajectory.Length; i++) {
			Vector2 tile = trajectory[i];
			if (level.ActorAt(tile) != null || !level.mapLayer[(int)tile.y, (int)tile.x].canShootThrough) {
				break;
			}
			if (actor.CanOccupy(tile)) {
				landing = i;
			}
		}
		if (landing < 0) {
			return Fail();
		}

		Vector3 start = actor.transform.position;
		Vector3 end = trajectory[landing];
		level.DirtyUnitVisibility();
		actor.SetPosition(end, true);
		level.RegeneratePathsAroundPoint(end);
		if (actor.brain.IsPlayer()) {
			level.RefreshVisibility(actor.fov);
		}

		if (actor.visibility.inFov && actor.puppet != null) {
			float time = FLYING_TIME * (landing + 1);
			actor.StartCoroutine(Fly(actor.puppet.transform, start - end, time));
			// The turn waits until the figure has landed.
			EventManager.TriggerEventOneArg("side effect", time);
		}
		return Succeed();
	}

	/// <summary>
	/// Slides the figure from the starting tile back onto the actor, which already stands on the
	/// landing tile.
	/// </summary>
	private IEnumerator Fly(Transform figure, Vector3 offset, float time) {
		Vector3 rest = figure.localPosition;
		for (float elapsed = 0f; elapsed < time; elapsed += Time.deltaTime) {
			figure.localPosition = rest + offset * (1f - elapsed / time);
			yield return null;
		}
		figure.localPosition = rest;
	}
}
