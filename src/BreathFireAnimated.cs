/*
 * Configures and targets the fire breath ability for the current ability level. Init builds a
 * BreathFire from the per-level arrays, and CreateTargetingEvent asks for a direction.
 * OnTargetSelected hands the chosen line to both the targeting helper and the action.
 * OnTargetConfirmed turns the actor and sets how long the turn blocks.
 */
using System.Collections.Generic;
using UnityEngine;

public class BreathFireAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "Breath";

	public GameObject fireBreath, fireCloud, burningEffect;
	public float fireDelay = 0.05f;
	public int[] fireLineLength;
	public Dice[] fireDamage;
	public float fireCloudLifeSpan;
	public int[] burnDuration;
	
	private TargetingPart targetingPart;
	
	void Start() {
		targetingPart = new TargetingPart(this, animationTrigger);
	}

	public override void Init(params object[] args) {
		// Every per-level array is indexed by ability.level, so each needs an entry for every
		// level; scaling is switched on only at Ability.MAX_LEVEL.
		action = new BreathFire(
			this,
			fireBreath, 
			fireCloud, 
			burningEffect,
			fireDamage[ability.level],
			fireDelay,
			fireCloudLifeSpan, 
			burnDuration[ability.level], 
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
		if (args != null) {
			// An optional first argument is passed on to SetAction as an int.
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

		return new Dictionary<string, object> {
			{"shooter", new Vector2(actorX, actorY)},
			{"dir", targetingPart.DirectionToClosestTarget(actor)},
			{"range", fireLineLength[ability.level]},
			{"mode", (int) TargetingEventArgs.Mode.DIRECTION},
			{"level", actor.game.level},
			{"border", 1},
			{"shooting", true} // shooting through walls is allowed
		};	 
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) { 
			targetingPart.trajectory = (Vector2[])trajectory;
			((BreathFire)action).trajectory = targetingPart.trajectory;
			return true;
		}

		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// Blocking covers the animation plus the last cloud's delay; for example, 6 tiles at 0.05
		// add 0.3 seconds.
		gameResult.blockingTime = action.duration + fireDelay * targetingPart.trajectory.Length;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks(string description, int index) {
		// Levels with a burn fill a second placeholder with the burn turns; the other levels fill
		// only the damage text.
		if (burnDuration[index] > 0) {
			return string.Format(description, fireDamage[index].AsString(), burnDuration[index]);
		}
		return string.Format(description, fireDamage[index].AsString());
	}
}
