/*
 * Saves a scroll's Thing title and description under the thing_title and thing_description keys
 * through IPersistent, so a rebuilt scroll keeps its text.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scroll : MonoBehaviour, IPersistent {
	static string TITLE_KEY = "thing_title";
	static string DESCRIPTION_KEY = "thing_description";

	public void SaveToDictionary(Dictionary<string, object> dictionary)
	{
		Thing thing = GetComponent<Thing>();
		dictionary.Add(TITLE_KEY, thing.title);
		dictionary.Add(DESCRIPTION_KEY, thing.description);
	}
	
	public void LoadFromDictionary(Dictionary<string, object> dictionary)
	{
		Thing thing = GetComponent<Thing>();
		// Indexes directly, so a dictionary missing either key throws KeyNotFoundException instead
		// of being skipped as in MadeFrom.
		thing.title = (string)dictionary[TITLE_KEY];
		thing.description = (string)dictionary[DESCRIPTION_KEY];
	}
}
