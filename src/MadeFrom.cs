/*
 * Records which yokai an item was made from, and saves and loads it under the "maker_index" key
 * through IPersistent, so Pile snapshots keep it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MadeFrom : MonoBehaviour, IPersistent {
	public int yokaiIndex;

	public void SetMaker(int yokaiIndex) {
		this.yokaiIndex = yokaiIndex;
	}
	
	static string KEY = "maker_index";
	public void SaveToDictionary(Dictionary<string, object> dictionary)
	{
		// Dictionary.Add throws if the key is already present in the snapshot dictionary.
		dictionary.Add(KEY, yokaiIndex);
	}
	
	public void LoadFromDictionary(Dictionary<string, object> dictionary)
	{
		object value;
		if (dictionary.TryGetValue(KEY, out value)) {
			// A missing key leaves yokaiIndex unchanged; a present value must be a boxed int for
			// the cast.
			yokaiIndex = (int)value;
		}
	}
}
