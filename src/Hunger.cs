/*
 * Tracks the player's calories, drains them each turn and maps them to one of five satiation
 * levels, from stuffed to starving. Dropping to famished or worse blocks hp and mp regeneration,
 * reaching stuffed adds a regeneration bonus, and starving costs 1 hp per turn. Level changes are
 * logged and sent to the hunger UI through EventManager. Sync copies this state into a new body,
 * and calories, level and rates are persisted.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hunger : MonoBehaviour, IPersistent, TurnExecutor.ITurnListener {
    private static string BASE_KEY = "hunger";
    private static string CURRENT_CALORIES = "calories";
	private static string SATIATION = "satiationLevel";
    private static string RATE = "baseHungerRate";
    private static string FACTOR = "hungerFactor";
	
	// UI codes
	private static string[] LEVEL_UI_CODES;
	
	// log codes
	private static string[] LEVEL_LOG_CODES;
	private static string[] LEVEL_LOG_COLOR_CODES;
	
	// levels
	private const int STUFFED = 0;
	private const int SATIATED = 1;
	private const int PECKISH = 2;
	private const int FAMISHED = 3;
	private const int STARVING = 4;
	
	// calories for each level; the player will remain in each level until they go below a threshold
	private static int[] CALORIES;
	// hunger rate
	public int baseHungerRate = 3;
	public float hungerFactor = 0;

    public int calories;
	/// <summary>
	/// These initializers can read CALORIES because the static constructor runs before any instance
	/// is created.
	/// </summary>
	public int startingCalories = CALORIES [SATIATED];
	public int maxCalories = CALORIES [STUFFED];
	
	private int satiationLevel = SATIATED;
	/// <summary>
	/// The last level announced in the log; ShowHungerLevel logs only when the level differs from
	/// it.
	/// </summary>
	private int previousSatiationLevel;
	
	public float stuffedModifier = 0.025f;
	
	private HpRegen hpRegen;
	private MpRegen mpRegen;
	private Actor actor;
	
	static Hunger() {
		CALORIES = new int[5];
		CALORIES [STUFFED] = 5000;
		CALORIES [SATIATED] = 4500;
		CALORIES [PECKISH] = 3000;
		CALORIES [FAMISHED] = 1500;
		CALORIES [STARVING] = 500;
		
		LEVEL_UI_CODES = new string[5];
		LEVEL_UI_CODES [STUFFED] = "Stuffed";
		LEVEL_UI_CODES [SATIATED] = "";
		LEVEL_UI_CODES [PECKISH] = "Peckish";
		LEVEL_UI_CODES [FAMISHED] = "Famished";
		LEVEL_UI_CODES [STARVING] = "Starving";
		
		LEVEL_LOG_CODES = new string[5];
		LEVEL_LOG_CODES [STUFFED] = "stuffed";
		LEVEL_LOG_CODES [SATIATED] = "";
		LEVEL_LOG_CODES [PECKISH] = "peckish";
		LEVEL_LOG_CODES [FAMISHED] = "famished";
		LEVEL_LOG_CODES [STARVING] = "starving!";
		
		LEVEL_LOG_COLOR_CODES = new string[5];
		LEVEL_LOG_COLOR_CODES [STUFFED] = "_stuffed";
		LEVEL_LOG_COLOR_CODES [SATIATED] = "";
		LEVEL_LOG_COLOR_CODES [PECKISH] = "_peckish";
		LEVEL_LOG_COLOR_CODES [FAMISHED] = "_famished";
		LEVEL_LOG_COLOR_CODES [STARVING] = "_starving!";
	}

	void Awake () {
		this.calories = this.startingCalories;
		this.satiationLevel = getSatiationLevel ();
		
		this.hpRegen = GetComponent<HpRegen> ();
		this.mpRegen = GetComponent<MpRegen> ();
		this.actor = GetComponent<Actor> ();
	}
	
	/// <summary>
	/// Returns the index just before the first threshold that calories exceed, so each threshold is
	/// a lower bound. Example: 4000 passes 5000 and 4500, exceeds 3000 at index 2 and gives
	/// SATIATED; 4600 gives STUFFED; 500 or less gives STARVING.
	/// </summary>
	private int getSatiationLevel() {
		for(int i = 0; i < Hunger.CALORIES.Length; i++) {
			if(this.calories > Hunger.CALORIES[i]) {
				return i - 1;
			}
		}
		return STARVING;
	}
	
	public void ModifyCalories(int amount) {
		// modify hunger level only for the player. Other actors' hunger is not taken into account
		if (!this.actor.brain.IsPlayer ())
			return;

		// balance 
		if (amount < 0) {
			// Only losses are scaled, rounding toward zero: -3 with factor 1.5 is -4.5, ceiled to
			// -4.
			amount = Mathf.CeilToInt(amount * this.hungerFactor);
		}
		// A zero factor cancels gains as well as losses, so calories stay fixed.
		if (this.hungerFactor == 0) {
			amount = 0;
		}

		// Calories are clamped to the range 0 to maxCalories.
		this.calories = Mathf.Max (0, Mathf.Min(this.maxCalories, this.calories + amount));
	}

	public void ShowHungerLevel() {
		// SATIATED has an empty log code, so a return to it is never logged.
		if (!Hunger.LEVEL_LOG_CODES[this.satiationLevel].Equals (string.Empty)
		    && this.satiationLevel != this.previousSatiationLevel) {
			this.previousSatiationLevel = this.satiationLevel;
			
			// The color code goes into the message as a key, and its plain word is passed in the
			// same dictionary.
			string message = "You are " + Hunger.LEVEL_LOG_COLOR_CODES[this.satiationLevel];
			if(this.satiationLevel == STARVING) {
				message += "!";
			} else {
				message += ".";
			}
			
			EventManager.TriggerEvent("log", new Dictionary<string, object>() {{"message", message},
				{Hunger.LEVEL_LOG_COLOR_CODES[this.satiationLevel], Hunger.LEVEL_LOG_CODES[this.satiationLevel]}});

			EventManager.TriggerEventNoArgs("continuous action interrupt");
		}
 
		// inform hunger ui element
		EventManager.TriggerEvent ("new satiation level", new Dictionary<string, object>() {
			{"level", this.satiationLevel},
			{"level code", Hunger.LEVEL_UI_CODES[satiationLevel]}});
	}

	public bool CanEat() {
		return this.satiationLevel > STUFFED;
	}

	public void TurnAction () {
		ModifyCalories(-this.baseHungerRate);
		
		int newLevel = this.getSatiationLevel ();
		if (this.satiationLevel != newLevel) {
			// Only the first matching branch runs for each change of level.
			if(this.satiationLevel < FAMISHED && newLevel >= FAMISHED) {
				this.hpRegen.blocked = true;
				this.mpRegen.blocked = true;
			} else if (this.satiationLevel >= FAMISHED && newLevel < FAMISHED) {
				this.hpRegen.blocked = false;
				this.mpRegen.blocked = false;
			} else if (this.satiationLevel <= STUFFED && newLevel > STUFFED) {
				// cancel the stuffed hp/mp regeneration bonus
				this.hpRegen.basicRate -= this.stuffedModifier;
				this.mpRegen.basicRate -= this.stuffedModifier;
			} else if (this.satiationLevel > STUFFED && newLevel <= STUFFED) {
				// Entering stuffed raises both base rates by stuffedModifier; the branch above
				// takes the bonus back on leaving.
				this.hpRegen.basicRate += this.stuffedModifier;
				this.mpRegen.basicRate += this.stuffedModifier;
			}
			this.satiationLevel = newLevel;

			ShowHungerLevel();
		}

		if (this.satiationLevel == STARVING) {
			// Starving damage comes with no attacker and no attack.
			actor.TakeDamage(null, null, 1, Attack.DamageType.Other, Attack.DamageSource.HungerDamage);
		}
	}

	public void Sync(Hunger other) {
		this.calories = other.calories;
		this.satiationLevel = other.satiationLevel;
		this.previousSatiationLevel = other.previousSatiationLevel;
	}

	public int Priority {
		get { return Constants.HUNGER_PRIORITY; }
	}

	public void SaveToDictionary(Dictionary<string, object> dictionary) {
		dictionary.Add (Hunger.BASE_KEY + Hunger.CURRENT_CALORIES, this.calories);
		dictionary.Add (Hunger.BASE_KEY + Hunger.SATIATION, this.satiationLevel);
        dictionary.Add (Hunger.BASE_KEY + Hunger.RATE, this.baseHungerRate);
        dictionary.Add(Hunger.BASE_KEY + Hunger.FACTOR, this.hungerFactor);
	}

	public void LoadFromDictionary(Dictionary<string, object> dictionary) {
		this.calories = (int) dictionary [Hunger.BASE_KEY + Hunger.CURRENT_CALORIES];
		// The level is read from the save, not recomputed from calories.
		this.satiationLevel = (int) dictionary [Hunger.BASE_KEY + Hunger.SATIATION];
		this.baseHungerRate = (int) dictionary [Hunger.BASE_KEY + Hunger.RATE];
		object factor;
		// The factor key is optional; a dictionary without it leaves the current factor in place.
		if (dictionary.TryGetValue (Hunger.BASE_KEY + Hunger.FACTOR, out factor)) {
			this.hungerFactor = (float) factor;
		}
	}
}
