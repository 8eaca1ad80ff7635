using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bearer is a creature in its demon form. The effect keeps the creature's former body as a
/// snapshot (saved with it) and, on the form's last turn, puts that body back in the demon's
/// place with DemonForm.ChangeBody. A demon that dies takes the former body with it.
/// </summary>
public class DemonFormEffect : StatusEffect {
	private const string FORMER_BODY_KEY = "formerBody";

	private Actor.Snapshot formerBody;

	public void Init(Actor.Snapshot formerBody, int turns) {
		// No one is credited with the form; the cast keeps the overload off this one.
		Init((Actor)null, turns);
		this.formerBody = formerBody;
	}

	public override void ProcessTurn() {
		// Called before the duration goes down, so 1 is the form's last turn.
		if (duration > 1) {
			return;
		}
		LogMessage("_subject _verb back.", "change|changes");

		// The player's belongings, picked up as a demon or not, go back with the player.
		List<Item> belongings = actor.brain.IsPlayer() ? actor.GetComponent<Inventory>().RemoveAllItems() : new List<Item>();
		Actor former = YokaiIndex.MakeYokai(formerBody.yokaiIndex);
		former.actorIndex = formerBody.actorIndex;
		DemonForm.ChangeBody(actor, former, formerBody, belongings);
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(FORMER_BODY_KEY, formerBody);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		formerBody = (Actor.Snapshot)dictionary[FORMER_BODY_KEY];
	}
}
