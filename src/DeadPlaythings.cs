using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Raises a summoned plaything (of the caster's level and team) from each pile of bones in the
/// caster's sight, nearest first and at most count, using up one pile of bones on each. The caster
/// keeps at most count playthings: as with Mitosis, older ones beyond the cap leave the level.
/// </summary>
public class DeadPlaythings : Action {
	private int pileOfBonesIndex;
	private GameObject playthingPrefab;
	private GameObject summonedEffect;
	private int summonedEffectIndex;
	private int count;

	public DeadPlaythings(int pileOfBonesIndex, GameObject playthingPrefab, GameObject summonedEffect, int summonedEffectIndex, int count, float duration) {
		this.pileOfBonesIndex = pileOfBonesIndex;
		this.playthingPrefab = playthingPrefab;
		this.summonedEffect = summonedEffect;
		this.summonedEffectIndex = summonedEffectIndex;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = game.level;
		Vector3 position = actor.transform.position;

		// The piles to raise from, nearest first; bones taken while the animation played are not
		// found.
		List<Pile> piles = new List<Pile>();
		foreach (Pile pile in actor.ItemsInFov()) {
			if (pile.Contains(pileOfBonesIndex)) {
				piles.Add(pile);
			}
		}
		piles.Sort((a, b) => Vector3.Distance(position, new Vector3(a.x, a.y, 0)).CompareTo(Vector3.Distance(position, new Vector3(b.x, b.y, 0))));
		if (piles.Count > count) {
			piles.RemoveRange(count, piles.Count - count);
		}
		if (piles.Count == 0) {
			return Succeed();
		}

		// Playthings beyond the cap leave, counting the new ones: with count 3 and two rising, one
		// earlier plaything is kept.
		int actorIndex = actor.actorIndex;
		List<Actor> forRemoval = new List<Actor>();
		int actualCount = piles.Count;
		foreach (Actor otherActor in level.GetActors()) {
			if (otherActor.status.isSummoned) {
				Summoned summoned = (Summoned)otherActor.GetComponent<ActiveEffects>().GetStatusEffect(summonedEffectIndex);
				if (summoned != null && summoned.summonerIndex == actorIndex) {
					if (actualCount >= count) {
						forRemoval.Add(otherActor);
					} else {
						actualCount++;
					}
				}
			}
		}
		// Removed after the loop so the actor list is not changed while it is enumerated.
		foreach (Actor remove in forRemoval) {
			level.RemoveActor(remove);
			Object.Destroy(remove.gameObject);
		}

		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb, and the bones get up to dance."},
				{"_subject", actor.GetName()},
				{"_verb", "beckon|beckons"}
			});
		}

		foreach (Pile pile in piles) {
			Vector3 tile = new Vector3(pile.x, pile.y, 0);
			// One pile of bones is used up on each tile, even if it holds several.
			foreach (Item item in pile.GetItems()) {
				if (item.itemIndex == pileOfBonesIndex) {
					level.RemoveItem(item);
					Object.Destroy(item.gameObject);
					break;
				}
			}

			// A tile with someone on it makes the level put the plaything on the nearest free one.
			Actor plaything = YokaiIndex.MakeYokai(playthingPrefab, tile);
			plaything.characterProgression.SetLevel(actor.characterProgression.level);
			plaything.brain.SetTeam(actor.Team);
			plaything.InitOnLevel(game, level, tile);

			Summoned summonedStatus = (Summoned)StatusEffectIndex.MakeStatusEffect(summonedEffect);
			summonedStatus.Init(actor, actorIndex, 0);
			plaything.GetComponent<ActiveEffects>().AddStatusEffect(summonedStatus);
		}

		return Succeed();
	}
}
