using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises spiky shrubs (KodamaShrub) on a tile in sight and around it; they maul whoever stands in
/// them, other than kodama. Monsters aim at the closest foe, or at their own tile when they see
/// none.
/// </summary>
public class SpikyShrubsAnimated : AbilityAction, TargetingAction {

	private const string CLIP_NAME = "SpikyShrubs";

	public GameObject shrub;
	public Dice[] damage;
	public int[] radius;
	public int[] turns;

	private TargetingPart targetingPart;

	public override void Init(params object[] args) {
		// Made here rather than in Start: a body made during a turn (a summon, a changed form) can
		// act before its Start has run.
		if (targetingPart == null) {
			targetingPart = new TargetingPart(this, animationTrigger);
		}
		action = new SpikyShrubs(shrub, damage[ability.level], radius[ability.level], turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
		// Brains call this both with no argument (an empty args) and with NOT_NEEDED; only the
		// player's null asks the drawer, and TargetingPart aims for monsters either way.
		if (args != null && args.Length > 0) {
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
			// An empty trajectory (a tile out of sight) is refused, so index 0 is safe later.
			if (targetingPart.trajectory.Length > 0) {
				((SpikyShrubs)action).placement = targetingPart.trajectory[0];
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

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage per turn, {1} the radius and {2} the turns the shrubs last.
		return string.Format(description, damage[index].AsString(), radius[index], turns[index]);
	}
}
