/*
 * Turns the Guard ability into a targeted action. Init builds a Guard from this level's armour and
 * turns and the Guard clip's length, then gives it to the TargetingPart made in Start, so Start
 * must run first. The player picks one direction next to the caster, confirming turns the caster
 * that way, and Perform hands the rest to the TargetingPart.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuardAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Guard";

	public GameObject protectedEffect;
	public int[] armour;
	public int[] turns;

	private TargetingPart targetingPart;

	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		// The values are read when Init runs, so a change of ability level reaches the Guard only
		// after Init runs again.
		action = new Guard(protectedEffect, armour[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
		if (args != null) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 vPos = actor.transform.position;
		int actorX = (int)vPos.x;
		int actorY = (int)vPos.y;

		// The caster braces itself against one side, the closest foe's by default.
		return new Dictionary<string, object> {
			{"shooter", new Vector2(actorX, actorY)},
			{"dir", targetingPart.DirectionToClosestTarget(actor)},
			{"range", 1},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level}
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		// OnTargetConfirmed reads trajectory[0], so it relies on this branch having stored a
		// non-empty trajectory.
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			return true;
		}

		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		// The chosen side only turns the caster; the guard itself covers it from every side.
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks(string description, int index) {
		// Placeholders are {0} armour and {1} turns.
		return string.Format(description, armour[index], turns[index]);
	}
}
