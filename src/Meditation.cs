using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ki stance: the bearer gets sp back on each of its turns while it lasts. A meditating
/// Kannushi only rests, and its brain ends the meditation once its sp is full.
/// </summary>
public class Meditation : StatusEffect {
	private const string SP_KEY = "sp";

	private int sp;

	public void Init(int sp, int turns) {
		Init(null, turns);
		this.sp = sp;
	}

	public override void ProcessTurn() {
		if (actor.stats.sp.currentValue < actor.stats.sp.maximumValue) {
			actor.stats.sp.Change(sp);
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(SP_KEY, sp);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		sp = (int)dictionary[SP_KEY];
	}
}
