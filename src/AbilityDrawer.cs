/*
 * Rebuilds a column of ability buttons whenever an "ability update" event delivers an Ability
 * array, and maps five input buttons to them. ShowAbilities stores each shown ability's action
 * index in a slot. Update turns a fresh press of a slot's input into a "use ability" event, which
 * a click on the button also sends, while a long press sends tooltip data as "explain thing".
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class AbilityDrawer : MonoBehaviour {
	private const string ABILITY1 = "Ability1", ABILITY2 = "Ability2", ABILITY3 = "Ability3", ABILITY4 = "Ability4", ABILITY5 = "Ability5";
	static string[] codes = new string[] { ABILITY1, ABILITY2, ABILITY3, ABILITY4, ABILITY5 };

	public GameObject abilityButton;
	public Sprite[] abilityButtonSprites;
	public Color disabledIconColor;
	public bool disableInput;

	bool[] isButtonUp;
	bool firstUpdate;
	/// <summary>
	/// Action index per slot; -1 marks an empty slot, and Update sends only positive values.
	/// </summary>
	int[] abilityIndices;

	void Awake () {
		isButtonUp = new bool[codes.Length];
		abilityIndices = new int[5];
		for (int i=0 ; i<5 ; i++) {
			abilityIndices[i] = -1;
		}
	}

	void Update () {
		if (disableInput) { return; }

		// Set by OnEnable, so inputs already held when the drawer is enabled count as down and
		// fire only after a release and a new press.
		if(firstUpdate) {
			firstUpdate = false;
			for (int i=0 ; i<isButtonUp.Length; i++) {
				isButtonUp[i] = !Input.GetButton(codes[i]);
			}
		}
			
		for (int i=0 ; i<codes.Length ; i++) {
			if (Input.GetButtonUp(codes[i])) {
				isButtonUp[i] = true;
			}
		}
		// At most one ability fires per frame, the lowest slot first.
		for (int i=0 ; i<codes.Length ; i++) {
			if (isButtonUp[i] && Input.GetButton(codes[i])) {
				isButtonUp[i] = false;
				if (abilityIndices[i] > 0) {
					EventManager.TriggerEventOneArg("use ability", abilityIndices[i]);
				}
				break;
			}
		}
	}

	void OnEnable() {
		EventManager.StartListeningOneArg("ability update", ShowAbilities);
		firstUpdate = true;
	}

	void OnDisable() {
		EventManager.StopListeningOneArg("ability update", ShowAbilities);
	}

	void ShowAbilities(object abilitiesObject) {
		for (int i=transform.childCount-1 ; i>=0 ; i--) {
			Destroy(transform.GetChild(i).gameObject);
		}
		// Destroy is deferred to the end of the frame, so detaching is what empties childCount at
		// once.
		transform.DetachChildren();
		for (int i=0 ; i<5 ; i++) {
			abilityIndices[i] = -1;
		}

		int dy = 0, k = 0;
		Ability[] abilities = (Ability[])abilitiesObject;
		foreach (Ability ability in abilities) {
			// Negative-level abilities get neither a slot nor a button.
			if (ability.level < 0) {
				continue;
			}

			abilityIndices[k++] = ability.GetComponent<AnimatedAction>().actionIndex;

			// The object has no parent yet, so SetParent(transform, false) turns this world
			// position into the local one, placing buttons at y 0, 32, 64 and so on.
			GameObject abilityButtonObject = Instantiate(abilityButton, new Vector3(0, dy, 0), Quaternion.identity);
			AbilityButton ab = abilityButtonObject.GetComponent<AbilityButton>();
			ab.transform.SetParent(transform, false);
			ab.icon.sprite = ability.GetComponent<SpriteRenderer>().sprite;
			if(ability.upgradable) {
				// Upgradable abilities choose the frame by level, e.g. level 0 takes sprite 1; the
				// others take the last sprite.
				ab.frame.sprite = abilityButtonSprites[ability.level + 1];
			} else {
				ab.frame.sprite = abilityButtonSprites[abilityButtonSprites.Length - 1];
			}
			if (ability.activeCooldown > 0) {
				ab.icon.color = disabledIconColor;
				ab.cooldown.text = string.Empty + ability.activeCooldown;
			} else {
				ab.icon.color = Color.white;
				ab.cooldown.text = string.Empty;
			}
			int index = ability.GetComponent<AnimatedAction>().actionIndex;
			ab.longPress.onClick.AddListener(delegate {
				EventManager.TriggerEventOneArg("use ability", index);
			});
			// The tooltip reads the array entry at actionIndex - 1, e.g. actionIndex 3 reads
			// abilities[2], and its level is fixed when the button is built.
			Ability abilityOriginal = abilities[index - 1];
			int level = abilityOriginal.level;
			ab.longPress.onLongPress.AddListener(delegate {
				Dictionary<string, object> message = new Dictionary<string, object>();
				message.Add("icon", ab.icon.sprite);
				message.Add("title", abilityOriginal.abilityName);
				message.Add("description", abilityOriginal.description + "\n\n" + abilityOriginal.levelSpecific[level]);
				message.Add("cost", new int[] {
					abilityOriginal.hpCost[level],
					abilityOriginal.cost[level],
					abilityOriginal.cooldown[level]});
				EventManager.TriggerEvent("explain thing", message);
			});
			ab.longPress.onExit.AddListener(delegate {
				EventManager.TriggerEventNoArgs("explain zilch");
			});
			ab.longPress.onRelease.AddListener(delegate {
				EventManager.TriggerEventNoArgs("explain zilch");
			});

			dy+= 32;
		}
	}
}
