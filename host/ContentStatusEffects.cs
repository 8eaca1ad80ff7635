// Status-effect prefabs and their registry. The order is the effects' index, kept in saves.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	/// <summary>The status-effect prefabs by name, in registry order.</summary>
	public static readonly List<KeyValuePair<string, GameObject>> statusEffects = new List<KeyValuePair<string, GameObject>>();

	/// <summary>
	/// Finds the first entry with this exact name, scanning from the start. If nothing matches, it
	/// throws ArgumentException.
	/// </summary>
	public static GameObject StatusEffect(string name)
	{
		foreach (var entry in statusEffects)
		{
			if (entry.Key == name) return entry.Value;
		}
		throw new ArgumentException("no status effect " + name);
	}

	/// <summary>
	/// The prefab and its icon are both looked up by the effect's name. The entry is appended, so
	/// the order in which this is called fixes each effect's index.
	/// </summary>
	static T AddStatusEffect<T>(string name, bool negative) where T : StatusEffect
	{
		GameObject prefab = EngineHost.Prefab(name);
		T effect = prefab.AddComponent<T>();
		effect.icon = Icon(name);
		effect.negative = negative;
		statusEffects.Add(new KeyValuePair<string, GameObject>(name, prefab));
		return effect;
	}

	/// <summary>
	/// The four paralysis-family effects are made first so they can be cross-linked. Paralyzed
	/// points to the other three, and each of those points back to Paralyzed.
	/// </summary>
	static void BuildStatusEffects()
	{
		var paralyzed = AddStatusEffect<Paralyzed>("Paralyzed", true);
		var pacified = AddStatusEffect<Pacified>("Pacified", true);
		var immobilized = AddStatusEffect<Immobilized>("Immobilized", true);
		var silenced = AddStatusEffect<Silenced>("Silenced", true);
		paralyzed.immobilizedEffect = immobilized.gameObject;
		paralyzed.pacifiedEffect = pacified.gameObject;
		paralyzed.silencedEffect = silenced.gameObject;
		paralyzed.evasionPenalty = 10;
		pacified.paralyzedEffect = paralyzed.gameObject;
		immobilized.paralyzedEffect = paralyzed.gameObject;
		silenced.paralyzedEffect = paralyzed.gameObject;

		// Sleep links to all four of them, so it can only be built after they exist.
		var sleep = AddStatusEffect<Sleep>("Sleep", true);
		sleep.paralyzedEffect = paralyzed.gameObject;
		sleep.immobilizedEffect = immobilized.gameObject;
		sleep.pacifiedEffect = pacified.gameObject;
		sleep.silencedEffect = silenced.gameObject;

		AddStatusEffect<Bleeding>("Bleeding", true);
		AddStatusEffect<Blinded>("Blinded", true);
		AddStatusEffect<Charmed>("Charmed", true);
		// The rolls of the powers that cause them: Breathe Fire's burn, Poison Kiss, Nightmare Field.
		AddStatusEffect<DamageEachTurn>("Burning", true).damage = new Dice(1, 1);
		// Poisoned and Nightmares use the same roll, while Burning uses Dice(1, 1).
		AddStatusEffect<DamageEachTurn>("Poisoned", true).damage = new Dice(1, 3);
		AddStatusEffect<Freezing>("Freezing", true);
		AddStatusEffect<Nightmares>("Nightmares", true).damage = new Dice(1, 3);

		AddStatusEffect<BubbledUpEffect>("Bubbled Up", false);
		AddStatusEffect<Buffed>("Buffed", false);
		AddStatusEffect<ChargingAbility>("Charging", false);
		// Hasted and Sprinting share a type and a 50 speed bonus. Tofu Defense and Protected share
		// TofuDefense, but they are separate entries with separate indices.
		AddStatusEffect<Hasted>("Hasted", false).speedBonus = 50;
		AddStatusEffect<HiruneEffect>("Napping", false);
		AddStatusEffect<Invisible>("Invisible", false);
		AddStatusEffect<IronMaidenEffect>("Iron Maiden", false);
		AddStatusEffect<LiverPowderEffect>("Purified", false);
		AddStatusEffect<Shapeshifted>("Shapeshifted", false).form = Glyph('?');
		AddStatusEffect<Summoned>("Summoned", false);
		AddStatusEffect<TofuDefense>("Tofu Defense", false);
		AddStatusEffect<ShinigamiMaskEffect>("Shinigami Mask", false);
		AddStatusEffect<Terrified>("Terrified", true);
		AddStatusEffect<Cursed>("Cursed", true);
		AddStatusEffect<TofuDefense>("Protected", false);
		AddStatusEffect<Hasted>("Sprinting", false).speedBonus = 50;
		AddStatusEffect<Meditation>("Meditation", false);
		AddStatusEffect<Vaporized>("Vaporized", false);
		AddStatusEffect<DemonFormEffect>("Demon Form", false);
		// Decor throws unless BuildMap has already registered "Umbrella", and the same holds for
		// "Lantern" and "Walled Yokai" below.
		AddStatusEffect<Objectified>("Umbrellized", false).newForm = Decor("Umbrella");
		var objectified = AddStatusEffect<Objectified>("Objectified", false);
		var passwall = AddStatusEffect<PasswallEffect>("Passwall", false);
		passwall.movementCost = 100;
		objectified.newForm = Decor("Lantern");
		passwall.walledYokai = Decor("Walled Yokai");
	}

	/// <summary>
	/// Builds an array where index.statusEffects[i] is the i-th registered effect, in the same
	/// order the saves rely on.
	/// </summary>
	public static void MakeStatusEffectIndex()
	{
		var index = Make.Object<StatusEffectIndex>("StatusEffectIndex", null);
		index.statusEffects = new GameObject[statusEffects.Count];
		for (int i = 0; i < statusEffects.Count; i++) index.statusEffects[i] = statusEffects[i].Value;
	}
}
