using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A nap: the bearer gets hp back on each of its turns while it lasts.
/// </summary>
public class HiruneEffect : StatusEffect {
	private const string HP_KEY = "hp";

	private int hp;

	public void Init(int hp, int turns) {
		Init(null, turns);
		this.hp = hp;
	}

	public override void ProcessTurn() {
		if (actor.stats.hp.currentValue < actor.stats.hp.maximumValue) {
			actor.stats.hp.Change(hp);
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(HP_KEY, hp);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		hp = (int)dictionary[HP_KEY];
	}
}
