/*
 * Grows a KodamaTree effect at the actor's tile and adds it to the level, passing 1 and
 * treePatches to RemoveExtraEffects before the effect is registered.
 */
using UnityEngine;

public class ToweringTrees : Action {

	private GameObject tree;
	private int treePatches;

	public ToweringTrees (GameObject tree, int treePatches, float duration) {
		this.tree = tree;
		this.treePatches = treePatches;
		this.duration = duration;
	}

	public override ActionResult OnPerform () {
		Level level = actor.game.level;
		Vector3 v = actor.transform.position;
		KodamaTree forest = (KodamaTree)EffectIndex.MakeEffect(tree, v);
		forest.Init(actor, level);
		forest.RemoveExtraEffects(1, treePatches);
		level.AddEffect(forest);
		return Succeed();
	}

}
