/*
 * Regenerates hit points once per turn through a fractional accumulator, fed by a base rate plus a
 * per-strength rate, and persists the base rate and the accumulator.
 */
using UnityEngine;
using System.Collections.Generic;

public class HpRegen : MonoBehaviour, IPersistent, TurnExecutor.ITurnListener {
    public const string KEY_PREFIX = "hp_";
    public const string BASE_RATE_KEY = "base_rate";
    public const string ACC_KEY = "accumulated";

	public float basicRate = 0.01f;
	public float statRelatedRate = 0.01f;
	public float accumulated = 0.0f;
	public bool blocked = false;
	
	private Attributes stats;

	void Awake() {
		this.stats = this.GetComponent<Attributes> ();
		this.accumulated = 0;
	}

    public void SaveToDictionary(Dictionary<string, object> dictionary) {
        dictionary.Add(KEY_PREFIX + BASE_RATE_KEY, this.basicRate);
        dictionary.Add(KEY_PREFIX + ACC_KEY, this.accumulated);
    }

    public void LoadFromDictionary(Dictionary<string, object> dictionary) {
        // Both keys are read only when the base rate key exists; otherwise the inspector values
        // stay.
        if (dictionary.ContainsKey(KEY_PREFIX + BASE_RATE_KEY)) {
            this.basicRate = (float) dictionary[KEY_PREFIX + BASE_RATE_KEY];
            this.accumulated = (float) dictionary[KEY_PREFIX + ACC_KEY];
        }
    }

    public int Priority {
        get { return Constants.HP_REGEN_PRIORITY; }
    }

	public void TurnAction () {
		// Example: the default rates with strength 10 give 0.01 + 10*0.01 = 0.11 per turn, so
		// about ten turns pass before accumulated exceeds 1 and one point is healed, keeping the
		// leftover fraction.
		float points = this.basicRate + this.stats.strength * this.statRelatedRate;
		if (this.blocked)
			points = 0;
		// A blocked or zero rate falls to the else branch, where adding 0 leaves the accumulator
		// unchanged.
		if (points > 0) {
			if (this.stats.hp.currentValue < this.stats.hp.maximumValue) {
				this.accumulated += points;
				if (this.accumulated > 1) {
					int increment = (int)Mathf.Floor(this.accumulated);
					this.accumulated -= increment;
					
					this.stats.hp.Change(increment);
				}
			} else {
				// At full hp the fraction is dropped rather than saved up.
				this.accumulated = 0;
			}
		} else {
			this.accumulated += points;
			if (this.accumulated < -1) {
				// Ceil rounds toward zero: -1.3 costs 1 hp and leaves -0.3.
				int decrement = (int)Mathf.Ceil(this.accumulated);
				this.accumulated -= decrement;
				
				this.stats.hp.Change(decrement);
			}
		}
	}
}
