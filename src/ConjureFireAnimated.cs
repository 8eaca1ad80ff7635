using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hurls a fireball along a line at a foe in sight, as far as the caster can see; a hit may set
/// the target burning.
/// </summary>
public class ConjureFireAnimated : AbilityAction, TargetingAction {
	private const string CLIP_NAME = "ConjureFire";

	public GameObject fireball;
	public GameObject onFireEffect;
	public Dice[] fireballDamage;
	public int[] fireballToHit;
	public Dice[] onFireDamage;
	public int[] onFireTurns;

	private TargetingPart targetingPart;

	public override void Init(params object[] args) {
		// Made here rather than in Start: a body made during a turn (a summon, a changed form) can
		// act before its Start has run.
		if (targetingPart == null) {
			targetingPart = new TargetingPart(this, animationTrigger);
		}
		action = new ConjureFire(
			fireball,
			fireballDamage[ability.level],
			fireballToHit[ability.level],
			onFireEffect,
			onFireDamage[ability.level],
			onFireTurns[ability.level],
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
		Vector2 shooter = new Vector2((int)vPos.x, (int)vPos.y);

		// The cursor starts on the closest foe in sight, or on the caster when none is seen.
		List<Actor> hostiles = actor.VisibleHostiles();
		Vector2 cursor = hostiles.Count == 0 ? shooter : (Vector2)hostiles[0].transform.position;

		return new Dictionary<string, object> {
			{"shooter", shooter},
			{"los", actor.fov},
			// The fireball flies as far as the caster sees, the reach the brain checks.
			{"range", actor.fov.size},
			{"mode", 0},
			{"cursor", cursor},
			{"level", actor.game.level},
			{"shooting", true} // the line stops at what cannot be shot through
		};
	}

	public bool OnTargetSelected(Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			// An empty line (aiming at oneself) conjures nothing.
			if (targetingPart.trajectory.Length > 0) {
				((ConjureFire)action).trajectory = targetingPart.trajectory;
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult) {
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		// The turn waits for the clip and the whole flight.
		gameResult.blockingTime = action.duration + ConjureFire.FLYING_TIME * targetingPart.trajectory.Length;
	}

	public override ActionResult Perform(List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the fireball's damage, {1} the burn per turn and {2} the turns it burns.
		return string.Format(description, fireballDamage[index].AsString(), onFireDamage[index].AsString(), onFireTurns[index]);
	}
}
