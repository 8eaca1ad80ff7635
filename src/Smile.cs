using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The caster smiles at the corpse it stands on, and the corpse rises as a faceless follower
/// (a summoned nopperabou of the caster's level and team) on the nearest free tile. The caster
/// keeps at most count followers: as with Mitosis, those beyond the cap leave the level.
/// </summary>
public class Smile : Action {
	private int corpseIndex;
	private GameObject nopperabouPrefab;
	private GameObject summonedEffect;
	private int summonedEffectIndex;
	private int count;

	public Smile(int corpseIndex, GameObject nopperabouPrefab, GameObject summonedEffect, int summonedEffectIndex, int count, float duration) {
		this.corpseIndex = corpseIndex;
		this.nopperabouPrefab = nopperabouPrefab;
		this.summonedEffect = summonedEffect;
		this.summonedEffectIndex = summonedEffectIndex;
		this.count = count;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Vector3 position = actor.transform.position;

		// The corpse may have been taken while the animation played; then nothing rises.
		Pile targetPile = level.ItemsAt(position);
		Item corpse = null;
		if (targetPile != null) {
			foreach (Item item in targetPile.GetItems()) {
				if (item.itemIndex == corpseIndex) {
					corpse = item;
					break;
				}
			}
		}
		if (corpse == null) {
			return Succeed();
		}

		// Followers beyond the cap leave, counting the new one: with count 2, one earlier
		// follower is kept.
		int actorIndex = actor.actorIndex;
		List<Actor> forRemoval = new List<Actor>();
		int actualCount = 1;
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

		// One corpse is used up per smile.
		level.RemoveItem(corpse);
		Object.Destroy(corpse.gameObject);

		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb, and the corpse rises without a face."},
				{"_subject", actor.GetName()},
				{"_verb", "smile|smiles"}
			});
		}

		// The caster stands on the corpse's tile, so the level puts the follower on the nearest
		// free tile.
		Actor follower = YokaiIndex.MakeYokai(nopperabouPrefab, position);
		follower.characterProgression.SetLevel(actor.characterProgression.level);
		follower.brain.SetTeam(actor.Team);
		follower.InitOnLevel(game, level, position);

		Summoned summonedStatus = (Summoned)StatusEffectIndex.MakeStatusEffect(summonedEffect);
		summonedStatus.Init(actor, actorIndex, 0);
		follower.GetComponent<ActiveEffects>().AddStatusEffect(summonedStatus);

		return Succeed();
	}
}
