using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A web enchanted by a jorougumo: besides holding its catch, it poisons it (poisonDamage each
/// turn for poisonDuration turns) and charms it for charmedDuration turns, both credited to the
/// creator. It holds durability catches before tearing.
/// </summary>
public class EnchantedSpiderWeb : SpiderWeb {
	/// <summary>
	/// Status effect prefabs: DamageEachTurn for the poison, Charmed for the charm.
	/// </summary>
	public GameObject poisonEffect;
	public GameObject charmedEffect;

	private Dice poisonDamage;
	private int poisonDuration;
	private int charmedDuration;

	/// <summary>
	/// poisonDamage may be null (the creator knows no poison); durations of 0 leave that part out.
	/// </summary>
	public void Init(Actor creator, int stuckFor, Dice poisonDamage, int poisonDuration, int charmedDuration, int durability, Level level) {
		Init(creator, level);
		this.stuckFor = stuckFor;
		this.poisonDamage = poisonDamage;
		this.poisonDuration = poisonDuration;
		this.charmedDuration = charmedDuration;
		this.durability = durability;
	}

	protected override void Catch(Actor actor) {
		base.Catch(actor);
		ActiveEffects activeEffects = actor.GetComponent<ActiveEffects>();

		if (poisonDamage != null && poisonDuration > 0) {
			DamageEachTurn poison = (DamageEachTurn)StatusEffectIndex.MakeStatusEffect(poisonEffect);
			poison.Init(creator, poisonDamage, poisonDuration);
			activeEffects.AddStatusEffect(poison);
		}

		if (charmedDuration > 0) {
			Charmed charmed = (Charmed)StatusEffectIndex.MakeStatusEffect(charmedEffect);
			charmed.Init(creator, charmedDuration);
			activeEffects.AddStatusEffect(charmed);
		}
	}

	public override void SaveToDictionary(Dictionary<string, object> dict) {
		base.SaveToDictionary(dict);
		dict.Add("poisonDamage", poisonDamage);
		dict.Add("poisonDuration", poisonDuration);
		dict.Add("charmedDuration", charmedDuration);
	}

	public override void RestoreFromDictionary(Dictionary<string, object> dict) {
		base.RestoreFromDictionary(dict);
		poisonDamage = (Dice)dict["poisonDamage"];
		poisonDuration = (int)dict["poisonDuration"];
		charmedDuration = (int)dict["charmedDuration"];
	}
}
