/*
 * Builds ToweringTrees with the patch count for the current ability level and refuses to run on a
 * tile that already holds a vegetation effect.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToweringTreesAnimated : AbilityAction {

	private const string CLIP_NAME = "SummonTrees";

	public GameObject tree;
	public int[] count;

	public ToweringTreesAnimated () {}

	public override void Init (params object[] args) {
		action = new ToweringTrees(tree, count[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override bool OnCanPerform (bool isPlayer, Actor actor) {
		Level level = actor.game.level;
		EffectPile steppedOn = level.EffectsAt(actor.transform.position);
		if (steppedOn != null && steppedOn.ContainsType(EffectType.VEGETATION)) {
			// Non-player actors are refused without a log message.
			if (isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object>{{"message", "There is something growing here already."}});
			}
			return false;
		}
		return true;
	}

	public override string FillInTheBlanks (string description, int index) {
		// {0} in the description is the patch count for the given level.
		return string.Format(description, count[index]);
	}

}
