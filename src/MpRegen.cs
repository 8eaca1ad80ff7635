/*
 * Regenerates SP each turn at a rate of basicRate plus intelligence times statRelatedRate. The
 * fractional part is kept in accumulated and paid out as whole points. The base rate and the
 * fraction are saved under mp_ keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class MpRegen : MonoBehaviour, IPersistent, TurnExecutor.ITurnListener {

	public float basicRate = 0.01f;
	public float statRelatedRate = 0.01f;

	public float accumulated;
	public bool blocked;
	private Attributes stats;

	public const string KEY_PREFIX = "mp_";
	public const string BASE_RATE_KEY = "base_rate";
	public const string ACC_KEY = "accumulated";

	// Use this for initialization
	void Awake () {
		stats = GetComponent<Attributes> ();
		accumulated = 0;
	}

	public void SaveToDictionary (Dictionary<string, object> dictionary) {
		dictionary.Add (KEY_PREFIX + BASE_RATE_KEY, basicRate);
		dictionary.Add (KEY_PREFIX + ACC_KEY, accumulated);
	}

	public void LoadFromDictionary (Dictionary<string, object> dictionary) {
		// Both values are read only when the base-rate key is present.
		if (dictionary.ContainsKey (KEY_PREFIX + BASE_RATE_KEY)) {
			basicRate = (float)dictionary [KEY_PREFIX + BASE_RATE_KEY];
			accumulated = (float)dictionary [KEY_PREFIX + ACC_KEY];
		}
	}

	public int Priority {
		get {
			return Constants.SP_REGEN_PRIORITY;
		}
	} 

	public void TurnAction () {
		// With intelligence 10 and both rates at 0.01, the rate is 0.11. After ten turns
		// accumulated is 1.1, so 1 SP is added and 0.1 is kept.
		float rate = basicRate + stats.intelligence * statRelatedRate;

		if (blocked)
			rate = 0f;
		
		if (rate > 0) {
			if (stats.sp.currentValue < stats.sp.maximumValue) {
				accumulated += rate;
				if (accumulated > 1) {
					int change = (int)Mathf.Floor (accumulated);
					accumulated -= change;
					stats.sp.Change (change);
				}
			} else {
				// At full SP, positive progress is dropped rather than banked.
				accumulated = 0;
			}
		} else {
			// negative rate decreases mp, but overcap mp is preserved
			accumulated += rate;
			if (accumulated < -1) {
				// Ceil rounds toward zero, so -1.3 removes 1 SP and keeps -0.3.
				int change = (int)Mathf.Ceil (accumulated);
				accumulated -= change;
				stats.sp.Change (change);
			}
		}

	}


}
