using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karasu-tengu's leap into a target's blind spot: the tile behind it, opposite the way it faces,
/// which must be free. The target must be in sight and nearer than range + 1 (its own tile counts
/// as one more). A monster aims at the nearest foe it can get behind.
/// </summary>
public class BlindSpotAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "BlindSpot";
	public int[] range;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new BlindSpot(FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	/// <summary>
	/// The tile behind the target, opposite its facing.
	/// </summary>
	private static Vector3 Behind(Actor target) {
		return target.transform.position + (target.facingRight ? new Vector3(-1f, 0f) : new Vector3(1f, 0f));
	}

	/// <summary>
	/// Another actor within reach whose blind spot the user can stand on (the user's own tile
	/// included).
	/// </summary>
	private bool CanLeapBehind(Actor actor, Actor target) {
		return target != null && target != actor &&
			Vector3.Distance(actor.transform.position, target.transform.position) < range[ability.level] + 1f &&
			actor.CanOccupy(Behind(target)) && IsFreeFor(actor, Behind(target));
	}

	private static bool IsFreeFor(Actor actor, Vector3 position) {
		Actor other = actor.game.level.ActorAt(position);
		return other == null || other == actor;
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;
		Vector2 shooter = new Vector2((int)position.x, (int)position.y);

		Vector2 cursor = shooter;
		foreach (Actor hostile in actor.VisibleHostiles()) {
			if (CanLeapBehind(actor, hostile)) {
				cursor = hostile.transform.position;
				break;
			}
		}

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.SHOT},
			{"cursor", cursor},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0) {
				Actor target = action.actor.game.level.ActorAt(targetingPart.trajectory[0]);
				if (CanLeapBehind(action.actor, target)) {
					((BlindSpot)action).placement = targetingPart.trajectory[0];
					((BlindSpot)action).landing = Behind(target);
					return true;
				}
			}
			if (action.actor.brain.IsPlayer()) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "You cannot get behind that."}
				});
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// BlindSpot turns the user towards the target once it has landed.
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		// Leaping moves the actor, so an immobilized actor cannot use it.
		if (!actor.status.canMove) {
			if (isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "This ability cannot be used when you are immobilized!"}
				});
			}
			return false;
		}
		return true;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the range.
		return string.Format(description, range[index]);
	}
}
