using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Marks an ability being charged: the bearer counts as an object while it lasts, and on its last
/// turn the Charging component of the charged action queues that action. Removing it early
/// (StopCharging) interrupts the charge without queuing anything.
/// </summary>
public class ChargingAbility : StatusEffect {
	private const string ACTION_KEY = "actionIndex";

	private int actionIndex;

	public void Init(Actor source, int actionIndex, int turns) {
		Init(source, turns);
		this.actionIndex = actionIndex;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);
		actor.status.isObject = true;
	}

	public override void ProcessTurn() {
		// The duration goes down after this call, so 1 is the last turn.
		if (duration <= 1) {
			actor.actionPool.GetAction(actionIndex).GetComponent<Charging>().ChargingComplete(actionIndex);
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		actor.status.isObject = false;
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(ACTION_KEY, actionIndex);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		actionIndex = (int)dictionary[ACTION_KEY];
	}
}
