using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Karasu-tengu's wind cut, sent in a straight line of up to range tiles at the first actor on
/// its way. A monster aims at the nearest foe a shooting line within range reaches.
/// </summary>
public class KazekiriAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Kazekiri";
	public Dice[] damage;
	public int[] range;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Kazekiri(damage[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	/// <summary>
	/// The target is within range along a line a shot can take.
	/// </summary>
	public bool IsValidTarget(Actor actor, Actor target) {
		return Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position, range[ability.level], actor.game.level);
	}

	// ********** TARGETING ********** //
	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 position = actor.transform.position;
		Vector2 shooter = new Vector2((int)position.x, (int)position.y);

		List<Vector2> targets = new List<Vector2>();
		foreach (Actor hostile in actor.VisibleHostiles()) {
			if (IsValidTarget(actor, hostile)) {
				Vector3 tile = hostile.transform.position;
				targets.Add(new Vector2(tile.x, tile.y));
			}
		}
		// With no target the cursor starts on the tile the actor faces.
		Vector2 cursor = targets.Count > 0 ? targets[0] : shooter + new Vector2(actor.facingRight ? 1 : -1, 0);

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.LINE},
			{"cursor", cursor},
			{"targets", targets},
			{"level", actor.game.level},
			{"shooting", true}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0) {
				((Kazekiri)action).trajectory = targetingPart.trajectory;
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the range, {1} the damage.
		return string.Format(description, range[index], damage[index].AsString());
	}
}
