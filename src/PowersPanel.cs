using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Lists a yokai's powers on "show powers" (the actor and its unspent points): each power's level
/// pips, and the costs and explanation of the level picked. With points to spend, a tap on the
/// pip just above a power's level asks for it ("ability upgrade" with the power's index); with
/// none (character creation) the pips only show their level. Each entry holds a Name and a Level
/// text, the pips, a CostPanel and an Explanation text; entries past the powers are hidden.
/// Showing goes through the InvisibleTopHat on the same object.
/// </summary>
public class PowersPanel : MonoBehaviour {
	public GameObject[] entries;
	public Text pointsText;

	Actor actor;
	int points;
	List<Ability> shown = new List<Ability>();
	List<int> indices = new List<int>();
	int[] selected;
	AbilityLevelButton[][] pips;
	InvisibleTopHat topHat;

	void Awake () {
		topHat = GetComponent<InvisibleTopHat>();
		pips = new AbilityLevelButton[entries.Length][];
		for (int i = 0; i < entries.Length; i++) {
			int entry = i;
			pips[i] = entries[i].GetComponentsInChildren<AbilityLevelButton>();
			foreach (AbilityLevelButton pip in pips[i]) {
				pip.onClicked.AddListener(level => LevelClicked(entry, level));
			}
		}
	}

	void OnEnable () {
		EventManager.StartListening("show powers", Show);
		EventManager.StartListeningOneArg("ability points", PointsListener);
	}

	void OnDisable () {
		EventManager.StopListening("show powers", Show);
		EventManager.StopListeningOneArg("ability points", PointsListener);
	}

	void Show (Dictionary<string, object> args) {
		actor = (Actor)args["actor"];
		points = (int)args["points"];
		// A creature not in play (character creation's inactive copy) has no pool of its own: the
		// powers of its prefab are shown.
		ActionPool pool = actor.GetComponent<ActionPool>();
		Ability[] abilities = actor.gameObject.activeInHierarchy ? pool.GetAbilities() : pool.CreateAbilities();
		shown.Clear();
		indices.Clear();
		for (int i = 0; i < abilities.Length && shown.Count < entries.Length; i++) {
			if (abilities[i].showInPowers) {
				shown.Add(abilities[i]);
				indices.Add(i);
			}
		}
		selected = new int[shown.Count];
		for (int i = 0; i < shown.Count; i++) {
			selected[i] = Mathf.Max(0, shown[i].level);
		}
		Refresh();
		topHat.PutOn(false);
	}

	void PointsListener (object pointsObject) {
		points = (int)pointsObject;
		if (actor != null) {
			Refresh();
		}
	}

	void LevelClicked (int entry, int level) {
		selected[entry] = level;
		Refresh();
		if (points > 0 && level == shown[entry].level + 1) {
			EventManager.TriggerEventOneArg("ability upgrade", indices[entry]);
		}
	}

	void Refresh () {
		pointsText.text = points > 0 ? "Ability points to spend: " + points : string.Empty;
		for (int i = 0; i < entries.Length; i++) {
			entries[i].SetActive(i < shown.Count);
			if (i >= shown.Count) {
				continue;
			}
			Ability ability = shown[i];
			int level = selected[i];
			Transform entry = entries[i].transform;
			entry.Find("Name").GetComponent<Text>().text = ability.abilityName;
			string levelText = ability.level < 0 ? "NOT LEARNED" : "LEVEL " + (ability.level + 1) + " OF " + (Ability.MAX_LEVEL + 1);
			if (ability.upgradable && ability.level < Ability.MAX_LEVEL) {
				levelText += ", NEXT AT LEVEL " + (ability.actorMinLevel[ability.level + 1] + 1);
			}
			entry.Find("Level").GetComponent<Text>().text = levelText;
			// A power that does not grow has one level only.
			foreach (AbilityLevelButton pip in pips[i]) {
				pip.gameObject.SetActive(ability.upgradable || pip.level == 0);
				pip.SetEmpty(pip.level > ability.level);
				pip.SetSelected(pip.level == level);
			}
			entry.GetComponentInChildren<CostPanel>().SetCosts(ability.hpCost[level], ability.cost[level], ability.cooldown[level]);
			entry.Find("Explanation").GetComponent<Text>().text = ability.description + "\n\n" + ability.levelSpecific[level];
		}
	}
}
