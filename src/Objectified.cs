using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Disguises the actor as a decor object that regenerates hp while it lasts, and ends when the
/// actor is hit or the player cancels.
/// </summary>
public class Objectified : StatusEffect {
	public GameObject newForm;

	/// <summary>
	/// caloriesPerTurn is stored and saved but not read elsewhere in this class.
	/// </summary>
	public void Init(int hpRestoreTime, int caloriesPerTurn) {
		Init();
		this.hpRestoreTime = hpRestoreTime;
		this.caloriesPerTurn = caloriesPerTurn;
		timePile = 0;
	}

	public override void Apply(bool restored) {
		base.Apply(restored);

		// Removing the actor from view
		if (actor.brain.IsPlayer()) {
			// hiding for the player: hiding, but not protected from sight blockers
			actor.visibility.SetVisibility(false, false, true);
		} else {
			// hiding for everyone else: hiding, and being sightblocked
			actor.visibility.SetVisibility(false, false, false);
		}

		// Adding a fake form for the actor
		newFormInstance = DecorIndex.MakeDecor(newForm, transform.position);
		actor.game.level.AddDecor(newFormInstance);

		// Giving the player a way to undo this
		if (actor.brain.IsPlayer()) {
			EventManager.TriggerEventNoArgs("stationary mode");
			EventManager.StartListeningNoArgs("stationary mode cancelled", CancelledListener);
		} else {
			actor.game.level.DirtyVisibility();
		}

		// It can't move
		actor.status.canMove = false;

		actorHunger = actor.GetComponent<Hunger>();
		// Only a fresh apply zeroes hunger; on restore the saved hungerFactor comes from
		// LoadFromDictionary, and the actor's own factor is assumed to be still zero from the
		// saved state.
		if (!restored) {
			hungerFactor = actorHunger.hungerFactor;
			actorHunger.hungerFactor = 0f;
		}
	}

	/// <summary>
	/// One hp every hpRestoreTime turns while below maximum; with hpRestoreTime 3, hp rises on
	/// turns 3, 6, 9. The counter pauses at full hp rather than resetting.
	/// </summary>
	public override void ProcessTurn() {
		// Regenerate life
		if (actor.stats.hp.currentValue < actor.stats.hp.maximumValue) {
			timePile++;
			// Equality, not >=, so hpRestoreTime of 0 or less never heals.
			if (timePile == hpRestoreTime) {
				timePile = 0;
				actor.stats.hp.Change(1);
			}
		}
	}

	// Cancel this effect when the player tries to interact and picks an option
	public void OnSaveAction() {
		CancelledListener();
	}

	// Cancel this effect when the actor is attacked and hit
	public void OnDefend(Attack attack) {
		// Only a landed hit breaks the disguise; a miss leaves it in place.
		if(attack.toHit > attack.evasion) {
			CancelledListener();
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);

		// Returning the actor to view
		actor.visibility.SetVisibility(true, true, true);

		// Removing the fake form
		actor.game.level.RemoveDecor(newFormInstance);
		// The decor must be removed from the level before its object is destroyed so the level
		// holds no dead reference.
		Destroy(newFormInstance.gameObject);

		// Ending stationary mode for the player
		if (actor.brain.IsPlayer()) {
			EventManager.StopListeningNoArgs("stationary mode cancelled", CancelledListener);
			EventManager.TriggerEventNoArgs("cancel stationary mode");
		}

		// canMelee is set too although Apply never clears it, so this overrides any other effect
		// blocking melee.
		actor.status.canMelee = actor.status.canMove = true;
		if (!restored) {
			actorHunger.hungerFactor = hungerFactor;
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add("hpRestoreTime", hpRestoreTime);
		dictionary.Add("caloriesPerTurn", caloriesPerTurn);
		dictionary.Add("timePile", timePile);
		dictionary.Add("hungerFactor", hungerFactor);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		hpRestoreTime = (int)dictionary["hpRestoreTime"];
		caloriesPerTurn = (int)dictionary["caloriesPerTurn"];
		timePile = (int)dictionary["timePile"];
		// Older saves may lack this key; hungerFactor then keeps its default.
		if(dictionary.ContainsKey("hungerFactor")){
			hungerFactor = (float)dictionary["hungerFactor"];
		}
	}

	private int hpRestoreTime, caloriesPerTurn;
	private Decor newFormInstance;
	private int timePile;
	private Hunger actorHunger;
	private float hungerFactor;
}
