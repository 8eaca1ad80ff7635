using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the dead dance: every pile of bones the caster sees rises as a plaything fighting on its
/// side, up to count of them.
/// </summary>
public class DeadPlaythingsAnimated : AbilityAction {
	private const string CLIP_NAME = "DeadPlaythings";

	public GameObject pileOfBones;
	/// <summary>
	/// The yokai prefab that rises from the bones.
	/// </summary>
	public GameObject plaything;
	public GameObject summonedEffect;
	public int[] count;

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the nekomata calls Init() with none.
		// The bones are the ones in sight. The indices are looked up here rather than in Start: a
		// body made during a turn (a changed form) can act before its Start has run.
		action = new DeadPlaythings(ItemIndex.GetItemCode(pileOfBones), plaything, summonedEffect, StatusEffectIndex.GetIndex(summonedEffect), count[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		int pileOfBonesIndex = ItemIndex.GetItemCode(pileOfBones);
		foreach (Pile pile in actor.ItemsInFov()) {
			if (pile.Contains(pileOfBonesIndex)) {
				return true;
			}
		}
		if (isPlayer) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "There are no bones in sight."}
			});
		}
		return false;
	}

	public override string FillInTheBlanks(string description, int index) {
		// The description receives the cap on playthings for the shown level.
		return string.Format(description, count[index]);
	}
}
