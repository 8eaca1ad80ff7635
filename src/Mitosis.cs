/*
 * Summons a kodama onto a pile of bones after trimming the caster's existing summons so the total
 * stays at kodamaCount. Summons are matched by the summonerIndex of their Summoned status effect.
 * Then the bones item is removed, and the new kodama is levelled, put on the caster's team,
 * placed, and tagged as the caster's summon.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mitosis : Action {

	public Vector2 placement;

	private int pileOfBonesIndex;
	private GameObject kodamaPrefab;

	private GameObject summonedEffect;
	private int summonedEffectIndex;

	private int kodamaCount;

	public Mitosis (int pileOfBonesIndex, GameObject kodamaPrefab, GameObject summonedEffect, int summonedEffectIndex, int kodamaCount, float duration) {
		this.pileOfBonesIndex = pileOfBonesIndex;
		this.kodamaPrefab = kodamaPrefab;
		this.summonedEffect = summonedEffect;
		this.summonedEffectIndex = summonedEffectIndex;
		this.kodamaCount = kodamaCount;
		this.duration = duration;
	}

	public override ActionResult OnPerform () {
		Level level = actor.game.level;
		int actorIndex = actor.actorIndex;

		// despawn existing summons beyond the limit
		List<Actor> forRemoval = new List<Actor>();
		// Counting starts at 1 to reserve a slot for the new kodama: with kodamaCount 3, two
		// existing summons are kept and any further ones are despawned.
		int actualCount = 1;
		foreach (Actor otherActor in level.GetActors()) {
			if (otherActor.status.isSummoned) {
				Summoned summoned = (Summoned)otherActor.GetComponent<ActiveEffects>().GetStatusEffect(summonedEffectIndex);
				if (summoned != null && summoned.summonerIndex == actorIndex) {
					if (actualCount == kodamaCount) {
						forRemoval.Add(otherActor);
					} else {
						actualCount++;
					}
				}
			}
		}
		foreach (Actor remove in forRemoval) {
			level.RemoveActor(remove);
			Object.Destroy(remove.gameObject);
		}

		// remove the pile of bones
		Pile targetPile = level.ItemsAt(placement);
		// Without a pile, the trimming above still stands but no kodama is made.
		if (targetPile == null) {
			return Succeed();
		}
		foreach (Item item in targetPile.GetItems()) {
			if (item.itemIndex == pileOfBonesIndex) {
				level.RemoveItem(item);
				Object.Destroy(item.gameObject);
				break;
			}
		}

		// create the kodama
		Actor kodama = YokaiIndex.MakeYokai(kodamaPrefab, placement);
		kodama.characterProgression.SetLevel(actor.characterProgression.level);
		kodama.brain.SetTeam(actor.Team);
		kodama.InitOnLevel(game, level, placement);

		// add summoned effect
		Summoned summonedStatus = (Summoned)StatusEffectIndex.MakeStatusEffect(summonedEffect);
		// Tags the kodama with the caster and its actorIndex, which is what the trimming loop
		// matches on later.
		summonedStatus.Init(actor, actorIndex, 0);
		kodama.GetComponent<ActiveEffects>().AddStatusEffect(summonedStatus);

		return Succeed();
	}

}
