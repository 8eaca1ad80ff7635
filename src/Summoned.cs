using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks the bearer as summoned by another actor: its kills count for the creator, and a summoner
/// keeps count of its summons through summonerIndex. Zero turns makes it last for good.
/// </summary>
public class Summoned : StatusEffect {
	private const string SUMMONER_KEY = "summonerIndex";

	/// <summary>
	/// The summoner's actorIndex.
	/// </summary>
	[HideInInspector]
	public int summonerIndex = -1;

	/// <summary>
	/// The summoner, looked up again after loading. A summon whose summoner is gone (dead, on
	/// another floor, not found after loading) is set free and answers for itself from then on.
	/// </summary>
	public Actor creator {
		get {
			if (Source == null) {
				CancelledListener();
				return actor;
			}
			return Source;
		}
	}

	public void Init(Actor creator, int summonerIndex, int turns) {
		Init(creator, turns > 0 ? turns : Constants.ETERNAL_LIFETIME);
		this.summonerIndex = summonerIndex;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.isSummoned = true;
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.status.isSummoned = false;
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(SUMMONER_KEY, summonerIndex);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		summonerIndex = (int)dictionary[SUMMONER_KEY];
	}
}
