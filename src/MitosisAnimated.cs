/*
 * Drives Mitosis through direction targeting. The prompt points toward a nearby pile of bones, and
 * a chosen tile is accepted only if it holds bones and no actor. Start resolves the bones item
 * code and the Summoned status index from their prefabs and builds the TargetingPart, so Start
 * must run before Init or targeting.
 */
using UnityEngine;
using System.Collections.Generic;

public class MitosisAnimated : AbilityAction, TargetingAction {

	public GameObject pileOfBones;
	public GameObject kodama;
	public GameObject summonedEffect;
	public int[] kodamaCount;

	private const string CLIP_NAME = "SummonFamily";

	private TargetingPart targetingPart;
	private int pileOfBonesIndex;
	private int summonedEffectIndex;

	public MitosisAnimated () {}

	void Start () {
		targetingPart = new TargetingPart(this, animationTrigger);
		pileOfBonesIndex = ItemIndex.GetItemCode(pileOfBones);
		summonedEffectIndex = StatusEffectIndex.GetIndex(summonedEffect);
	}

	public override void Init (params object[] args) {
		// The summon cap comes from kodamaCount at the current ability level.
		action = new Mitosis(pileOfBonesIndex, kodama, summonedEffect, summonedEffectIndex, kodamaCount[ability.level], FindActionDuration(CLIP_NAME));
		// When args are present, they carry an int that is passed on to the targeting part; an
		// empty array is treated like none.
		if (args != null && args.Length > 0) {
			targetingPart.SetAction(action, (int)args[0]);
		} else {
			targetingPart.SetAction(action);
		}
	}

	public Dictionary<string, object> CreateTargetingEvent (List<IAction> actions, GameResult gameResult) {
		Actor actor = action.actor;
		Vector3 v = actor.transform.position;
		int x = (int)v.x;
		int y = (int)v.y;
		Dictionary<string, object> o = new Dictionary<string, object>();
		o.Add("shooter", new Vector2(x, y));
		o.Add("dir", targetingPart.InDirectionOfAnItem(actor, pileOfBonesIndex));
		o.Add("range", 1);
		o.Add("mode", (int) TargetingEventArgs.Mode.DIRECTION);
		o.Add("level", actor.game.level);
		return o;
	}

	public bool OnTargetSelected (Dictionary<string, object> args) {
		object trajectory = null;
		if (args != null && args.TryGetValue("trajectory", out trajectory)) {
			targetingPart.trajectory = (Vector2[])trajectory;
			Vector2 placement = targetingPart.trajectory[0];
			Pile targetPile = action.actor.game.level.ItemsAt(placement);
			// A rejected tile returns false and leaves the previous placement unchanged.
			if (targetPile != null
			    && targetPile.Contains(pileOfBonesIndex)
			    && action.actor.game.level.ActorAt(placement) == null) {
				((Mitosis)action).placement = placement;
				return true;
			}
		}
		return false;
	}

	public void OnTargetConfirmed (List<IAction> actions, GameResult gameResult) {
		// Facing follows the sign of the target's x offset, and the blocking time matches the
		// animation clip length.
		action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
		gameResult.blockingTime = action.duration;
	}

	public override ActionResult Perform (List<IAction> actions, GameResult gameResult) {
		return targetingPart.Perform(actions, gameResult);
	}

	public override string FillInTheBlanks (string description, int index) {
		// The description placeholder {0} is the summon cap for the given level.
		return string.Format(description, kodamaCount[index]);
	}

}
