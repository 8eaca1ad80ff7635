/*
 * Keeps the single, scene-persistent catalogue of yokai entries, taken from its children and
 * numbered by their order. Once localization is ready, it localizes every entry and then applies
 * any saved snapshots. MakeYokai spawns an actor from a catalogue entry, numbers it and attaches a
 * minimap marker, which it hands to Visibility. The remaining static helpers pick random or
 * starter yokai, manage lock state and given names, and save the catalogue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class YokaiIndex : MonoBehaviour {

	public static YokaiEntry[] yokai;
	public GameObject minimapSymbol;
	public static string MINIMAP_SYMBOL_NAME = "minimapSymbol";
	public static int actorIndex = 0;
	private static YokaiIndex instance;

	void Awake () {
		// A second copy destroys its own GameObject and returns before it touches the static list,
		// so the first instance's entries survive scene loads.
		if (instance == null) {
			instance = this;
		} else {
			DestroyObject (this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);

		yokai = transform.GetComponentsInChildren<YokaiEntry>();
		int yokaiIndex = 0;
		foreach (var yokai in yokai) {
			// Indices follow child order, so yokai[i].yokaiIndex equals i, which MakeYokai(int)
			// and the random pickers rely on.
			yokai.yokaiIndex = yokaiIndex++;
		}
	}

	void Start () {
		StartCoroutine (WaitForLanguageToLoad ());
	}

	private IEnumerator WaitForLanguageToLoad () {
		// Polls once per frame until localization reports that it is ready.
		while (!(LocalizationManager.instance.GetIsReady ())) {
			yield return null;
		}

		// Every entry is localized, also one that no saved snapshot restores below.
		foreach (var entry in yokai) {
			entry.Restore (new YokaiEntry.Snapshot (entry));
		}

		if (Persistence.IsYokaiInfoPresent ()) {
			var snapshots = Persistence.LoadYokaiInfo ();
			foreach (var yokai in yokai) {
				foreach (var snap in snapshots) {
					// Snapshots are matched by yokaiIndex, not by list position. An entry with no
					// matching snapshot keeps the values from the pass above.
					if (yokai.yokaiIndex == snap.yokaiIndex) {
						yokai.Restore (snap);
						break;
					}
				}
			}
		}
	}

	public static Actor MakeYokai (Object prefab, Vector3 position) {
		Actor actor = ((GameObject)Instantiate (prefab, position, Quaternion.identity)).GetComponent<Actor> ();
		// actorIndex is a static counter, so each spawn takes the next number.
		actor.actorIndex = actorIndex++;
		actor.yokaiIndex = GetIndex (prefab);
		// Reads the minimap prefab from the surviving instance, so a YokaiIndex must already have
		// woken. The symbol sits at local zero under the actor.
		var minimapSymbol = Instantiate (YokaiIndex.instance.minimapSymbol, Vector3.zero, Quaternion.identity);
		minimapSymbol.name = MINIMAP_SYMBOL_NAME;
		minimapSymbol.transform.SetParent (actor.transform, false);
		actor.visibility.UpdateMinimapSymbol (minimapSymbol.GetComponent<SpriteRenderer>());
		return actor;
	}

	public static int GetIndex (Object prefab) {
		foreach (var yokai in yokai) {
			if (yokai.prefab == prefab) {
				return yokai.yokaiIndex;
			}
		}
		// An unknown prefab falls back to 0, the same index as the first entry.
		return 0;
	}

	public static int GetIndex (string prefabName) {
		foreach (var yokai in yokai) {
			if (yokai.prefab.name == prefabName) {
				return yokai.yokaiIndex;
			}
		}
		return 0;
	}

	public static Actor MakeYokai (int yokaiIndex, Vector3 position) {
		Actor actor = YokaiIndex.MakeYokai (yokai [yokaiIndex].prefab, position);
		actor.actorIndex = actorIndex++;
		actor.yokaiIndex = yokaiIndex;
		return actor;
	}

	public static Actor MakeYokai (int yokaiIndex) {
		Actor actor = YokaiIndex.MakeYokai (yokai [yokaiIndex].prefab, Vector3.zero);
		actor.actorIndex = actorIndex++;
		actor.yokaiIndex = yokaiIndex;
		return actor;
	}

    public static Actor RandomYokai(int tier, params GameObject[] exclusions)
    {
        while (true){
            // The upper bound of the int Range is exclusive. The loop returns only after it draws
            // a playable entry at or below the tier that is not in exclusions.
            int next = Random.Range(0, yokai.Length);
            if (yokai[next].playable && yokai[next].tier <= tier)
            {
                bool excluded = false;
                for(int i = 0; i < exclusions.Length; i++)
                {
                    if(yokai[next].prefab == exclusions[i])
                    {
                        excluded = true;
                        break;
                    }
                }

                if (!excluded)
                {
                    return MakeYokai(next);
                }
            }
        }
    }

    public static List<int> SelectStartingYokai(int number) {
        List<int> selectedYokai = new List<int>();
        // One entry is fixed, and two more are each chosen by a coin flip between a pair; all
        // three are unlocked below.
        selectedYokai.Add(8);
        selectedYokai.Add((Random.value <= 0.5f) ? 2 : 10);
        selectedYokai.Add((Random.value <= 0.5f) ? 15 : 21);

        foreach (int index in selectedYokai)//unlock the starter yokai
            YokaiIndex.yokai[index].state = YokaiEntry.State.Unlocked;

        return selectedYokai;
    }

    public static int YokaiForHunt() {
        while (true)
        {
            int next = Random.Range(0, yokai.Length);
            // This returns only when some playable entry is locked, which is what IsHuntPossible
            // checks.
            if (yokai[next].playable && yokai[next].state == YokaiEntry.State.Locked)
            {
                return next;
            } 
        }
    }

    public static bool IsHuntPossible() {
        foreach (YokaiEntry entry in yokai) {
            if (entry.playable && entry.state == YokaiEntry.State.Locked) {
                return true;
            }
        }
        return false;
    }

	public static void ResetYokaiInfo () {
		// Does nothing while no index has woken and yokai is still null.
		if (yokai == null)
			return;
		foreach (var yokai in yokai) {
			yokai.state = YokaiEntry.State.Locked;
			// Each given name reverts to the species name.
			yokai.givenName = yokai.yokaiName;
		}
	}

	public static void SaveYokaiInfo () {
		var snapshots = new List<YokaiEntry.Snapshot>();
		foreach (var yokai in yokai) {
			snapshots.Add (new YokaiEntry.Snapshot (yokai));
		}
		Persistence.SaveYokaiInfo (snapshots);
	}

	public static int[] GetIds () {
		int[] ids = new int[yokai.Length];
		int pos = 0;
		foreach (var entry in yokai) {
			// Because indices follow child order, this yields 0 through Length-1.
			ids [pos++] = entry.yokaiIndex;
		}
		return ids;
	}

	public static void ResetPlayedPreviouslyStatus () {
		foreach (var entry in yokai) {
			entry.playedPreviously = false;
		}
	}

}
