/*
 * Sets up and targets the dash-and-strike ability. Init builds an Impale from the arrays for the
 * current ability level. CreateTargetingEvent offers a line limited by the actor's sight and by
 * walls, with the cursor on the first valid target. OnTargetSelected accepts only lines of two or
 * more tiles, and OnTargetConfirmed turns the actor and sets the blocking time. OnCanPerform
 * refuses while the actor cannot move.
 */
using System.Collections.Generic;
using UnityEngine;

public class ImpaleAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Impale";
	public GameObject tacklingOni;
	public GameObject bleedingEffect;
	public Dice[] damage;
	public int[] bleedingTurns;
	public int[] range;
	public AudioClip sfx;

	private TargetingPart targetingPart;
	
	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		action = new Impale(
			tacklingOni, 
			bleedingEffect,
			damage[ability.level], 
			bleedingTurns[ability.level],
			sfx,
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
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
		Vector2 shooter = new Vector2(actorX, actorY);

		List<Vector2> targets = targetingPart.ValidMovingLineTargets(action.actor, range[ability.level]);
		// With no valid target the cursor starts on the actor's own tile.
		Vector2 cursor = targets.Count == 0 ? shooter : targets[0];

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", action.actor.fov},
			{"range", range[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.LINE},
			{"cursor", cursor},
			{"targets", targets},
			{"level", action.actor.game.level},
			{"reflective", false}, // no reflective walls
			{"shooting", false} // shooting through walls is NOT allowed
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			// An empty line is refused with no message, while a one-tile line is refused with a
			// log message; only longer lines reach the action.
			if (targetingPart.trajectory.Length > 0) {
				if (targetingPart.trajectory.Length > 1) {
					((Impale)action).trajectory = targetingPart.trajectory;
					return true;
				} else {
					EventManager.TriggerEvent("log", new Dictionary<string, object> {
						{"message", "You need at least one empty tile to dash."}
					});
				}
			}
		}

		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// Blocking time is the animation duration plus a per-tile flying time multiplied by the
		// line length.
		gameResult.blockingTime = action.duration + Glide.FLYING_TIME * targetingPart.trajectory.Length;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		// An immobilised actor cannot use it; the log message goes only to the player, and every
		// caller gets false.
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

	public override string FillInTheBlanks(string description, int index) {
		// Range always fills the first placeholder, and bleeding turns are added only for levels
		// that have any.
		if (bleedingTurns[index] > 0) {
			return string.Format(description, range[index], damage[index].AsString(), bleedingTurns[index]);
		}
		return string.Format(description, range[index], damage[index].AsString());
	}
}
