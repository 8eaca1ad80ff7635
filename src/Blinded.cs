using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortens the bearer's sight radius by the effect's strength, leaving it at least 1. The field
/// of view is not saved, so the cut is made on every apply, restored or not.
/// </summary>
public class Blinded : StatusEffect {
	private const string STRENGTH_KEY = "strength";

	private int strength;
	private int sightLost;

	public void Init(Actor source, int strength, int turns) {
		Init(source, turns);
		this.strength = strength;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		sightLost = Mathf.Max(0, Mathf.Min(strength, actor.fov.size - 1));
		actor.fov.size -= sightLost;
		if (!restored) {
			LogMessage("_subject _verb blinded.", "are|is");
		}
		if (actor.brain.IsPlayer()) {
			actor.game.level.DirtyVisibility();
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.fov.size += sightLost;
		sightLost = 0;
		if (actor.brain.IsPlayer()) {
			actor.game.level.DirtyVisibility();
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(STRENGTH_KEY, strength);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		strength = (int)dictionary[STRENGTH_KEY];
	}
}
