using System.Collections.Generic;
using UnityEngine;

public class SmileAnimated : AbilityAction {
	private const string CLIP_NAME = "Smile";

	public GameObject corpse;
	public GameObject nopperabou;
	public GameObject summonedEffect;
	public int[] count;

	private int corpseIndex;
	private int summonedEffectIndex;

	void Start() {
		corpseIndex = ItemIndex.GetItemCode(corpse);
		summonedEffectIndex = StatusEffectIndex.GetIndex(summonedEffect);
	}

	public override void Init(params object[] args) {
		// No target is chosen, so the arguments are not read: the Nopperabou calls Init() with
		// none. The corpse is the one the caster stands on.
		action = new Smile(corpseIndex, nopperabou, summonedEffect, summonedEffectIndex, count[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		Pile actorsFeet = actor.game.level.ItemsAt(actor.transform.position);
		if (actorsFeet == null || !actorsFeet.Contains(corpseIndex)) {
			if (isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object> {
					{"message", "There is no corpse here."}
				});
			}
			return false;
		}
		return true;
	}

	public override string FillInTheBlanks(string description, int index) {
		// The description receives the cap on faceless followers for the shown level.
		return string.Format(description, count[index]);
	}
}
