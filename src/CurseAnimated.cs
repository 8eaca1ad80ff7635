using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays a curse on a creature in sight: for a few turns its guard fails, lowering its evasion and
/// armour.
/// </summary>
public class CurseAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Curse";

	public GameObject cursedEffect;
	public int[] penalty;
	public int[] turns;

	private TargetingPart targetingPart;

	public override void Init(params object[] args) {
		// Made here rather than in Start: a body made during a turn (a summon, a changed form) can
		// act before its Start has run.
		if (targetingPart == null) {
			targetingPart = new TargetingPart(this, animationTrigger);
		}
		action = new Curse(cursedEffect, penalty[ability.level], turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 pos = actor.transform.position;
		List<Actor> hostiles = actor.VisibleHostiles();
		// The cursor starts on the closest foe in sight, or on the caster when none is seen.
		Vector3 cursor = hostiles.Count > 0 ? hostiles[0].transform.position : pos;
		return new Dictionary<string, object> {
			{"shooter", pos},
			{"cursor", cursor},
			{"los", actor.fov},
			{"level", actor.game.level},
			{"mode", (int) TargetingEventArgs.Mode.SHOT}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			if (targetingPart.trajectory.Length > 0) {
				Vector2 target = targetingPart.trajectory[0];
				// Only a creature can be cursed: an empty tile is refused.
				if (action.actor.game.level.ActorAt(target) != null) {
					((Curse)action).placement = target;
					return true;
				}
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

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the loss of evasion and armour, {1} the turns the curse lasts.
		return string.Format(description, penalty[index], turns[index]);
	}
}
