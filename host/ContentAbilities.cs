// The abilities in the yokai's ActionPool slots: one prefab per yokai and slot, holding the
// ability's script, its per-level Ability data and an icon. Slot 1 is learned from the start; the
// others are learned as the creature's level reaches actorMinLevel.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	static readonly int[][] minLevels = {
		new[] { 0, 3, 6, 9 },
		new[] { 2, 5, 8, 11 },
		new[] { 4, 7, 10, 12 },
		new[] { 6, 9, 11, 13 },
		new[] { 8, 10, 12, 14 },
	};

	static Yokai Of(string name)
	{
		foreach (Yokai y in yokai) if (y.name == name) return y;
		throw new ArgumentException("no yokai " + name);
	}

	static int[] Levels(int a, int b, int c, int d) { return new[] { a, b, c, d }; }
	static float[] Levels(float a, float b, float c, float d) { return new[] { a, b, c, d }; }
	static Dice[] Dices(int amount, int sides) { return new[] { new Dice(amount, sides), new Dice(amount, sides, 1), new Dice(amount, sides, 2), new Dice(amount, sides, 3) }; }

	/// <summary>
	/// Adds the ability to the yokai's next slot: cost in sp per level, cooldown in turns per level.
	/// </summary>
	static T Ability<T>(string yokaiName, string name, string description, int[] cost, int[] cooldown) where T : AnimatedAction
	{
		Yokai y = Of(yokaiName);
		int slot = y.abilities.Count;
		GameObject prefab = Sprited(yokaiName + " " + name, ' ', 0);
		prefab.GetComponent<SpriteRenderer>().sprite = Icon(name);
		var ability = prefab.AddComponent<Ability>();
		ability.abilityName = name;
		ability.description = description;
		ability.levelSpecific = new[] { description, description, description, description };
		ability.level = slot == 0 ? 0 : -1;
		ability.upgradable = true;
		ability.showInPowers = true;
		ability.actorMinLevel = minLevels[slot];
		ability.cost = cost;
		ability.hpCost = Levels(0, 0, 0, 0);
		ability.cooldown = cooldown;
		ability.hunger = Levels(10, 10, 10, 10);
		T action = prefab.AddComponent<T>();
		y.abilities.Add(prefab);
		return action;
	}

	static void AbilityPrefabs()
	{
		var oni = Ability<BreathFireAnimated>("Oni", "Breathe Fire", "Breathes a line of fire that burns.", Levels(4, 4, 5, 5), Levels(4, 4, 3, 3));
		oni.fireBreath = Effect("Fire Breath");
		oni.fireCloud = Effect("Fire Cloud");
		oni.burningEffect = StatusEffect("Burning");
		oni.fireLineLength = Levels(3, 4, 4, 5);
		oni.fireDamage = Dices(1, 4);
		oni.fireCloudLifeSpan = 0.5f;
		oni.burnDuration = Levels(2, 3, 3, 4);
		var impale = Ability<ImpaleAnimated>("Oni", "Impale", "Charges in a line and impales the first foe.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		impale.tacklingOni = Projectile("Tackling Oni", 'O');
		impale.bleedingEffect = StatusEffect("Bleeding");
		impale.damage = Dices(2, 4);
		impale.bleedingTurns = Levels(2, 3, 4, 5);
		impale.range = Levels(3, 4, 5, 6);
		impale.sfx = Clip("impale");

		var illuminate = Ability<IlluminateAnimated>("Chochin Obake", "Illuminate", "A flash of light blinds those around.", Levels(3, 3, 4, 4), Levels(4, 4, 3, 3));
		illuminate.statusEffect = StatusEffect("Blinded");
		illuminate.effectStrength = Dices(1, 3);
		illuminate.effectDuration = Levels(3, 4, 5, 6);
		illuminate.effectRadius = Levels(2, 2, 3, 3);
		var lantern = Ability<LanternShapeAnimated>("Chochin Obake", "Lantern Shape", "Becomes a plain lantern and mends while still.", Levels(2, 2, 2, 2), Levels(6, 5, 4, 3));
		lantern.lanternized = StatusEffect("Objectified");
		lantern.hpRestoreTime = Levels(3, 3, 2, 2);
		lantern.caloriesPerTurn = Levels(1, 1, 1, 1);

		var fade = Ability<FadeAnimated>("Aobouzu", "Fade", "Disappears from sight; the next blow hits harder.", Levels(3, 3, 4, 4), Levels(8, 7, 6, 5));
		fade.invisible = StatusEffect("Invisible");
		fade.turns = Levels(4, 5, 6, 7);
		fade.damageMultiplier = Levels(2, 2, 3, 3);
		fade.evasionBonus = Levels(10, 15, 20, 25);

		var peace = Ability<BindingOfPeaceAnimated>("Ittan-momen", "Binding of Peace", "Binds a foe's hands so it cannot strike.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		peace.peaceEffect = StatusEffect("Pacified");
		peace.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		peace.count = Levels(2, 3, 3, 4);
		var silence = Ability<BindingOfSilenceAnimated>("Ittan-momen", "Binding of Silence", "Binds a foe's head so it cannot use powers.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		silence.silenceEffect = StatusEffect("Silenced");
		silence.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		silence.count = Levels(2, 3, 3, 4);
		Ability<WarpAnimated>("Ittan-momen", "Warp", "Wraps around a foe and swaps places with it.", Levels(2, 2, 2, 2), Levels(4, 4, 3, 3));
		var mass = Ability<UltimateBindingAnimated>("Ittan-momen", "Ultimate Binding", "Binds every foe around.", Levels(6, 6, 7, 7), Levels(8, 7, 6, 5));
		mass.pacifiedEffect = StatusEffect("Pacified");
		mass.silencedEffect = StatusEffect("Silenced");
		mass.effectRadius = Levels(2, 2, 3, 3);
		mass.count = Levels(2, 3, 3, 4);
		var stasis = Ability<BindingOfStasisAnimated>("Ittan-momen", "Binding of Stasis", "Binds a foe's legs so it cannot move.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		stasis.immobilizedEffect = StatusEffect("Immobilized");
		stasis.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		stasis.count = Levels(2, 3, 3, 4);

		var charmOwner = Of("Jorougumo");
		var tanuki = Ability<CoinTossAnimated>("Tanuki", "Coin Toss", "Flips a lucky coin at a foe: it heals or hurts.", Levels(2, 2, 3, 3), Levels(2, 2, 2, 2));
		tanuki.effect = Dices(1, 6);
		Ability<TranslocateAnimated>("Tanuki", "Translocate", "Vanishes and appears on a tile in sight.", Levels(3, 3, 3, 3), Levels(5, 4, 4, 3));
		var torment = Ability<TormentAnimated>("Tanuki", "Torment", "A frightful face makes those around bleed.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		torment.bleeding = StatusEffect("Bleeding");
		torment.hpLossOnTurn = Levels(1, 1, 2, 2);
		torment.hpLossOnMovement = Levels(1, 2, 2, 3);
		torment.turns = Levels(3, 3, 4, 4);
		Ability<CancelShapeshiftingAnimated>("Tanuki", "Cancel Shapeshifting", "Drops a borrowed shape.", Levels(0, 0, 0, 0), Levels(0, 0, 0, 0))
			.shapeshiftedEffect = StatusEffect("Shapeshifted");

		var dream = Ability<DreamFuelAnimated>("Baku", "Dream Fuel", "Devours the dreams of a sleeper and prolongs its sleep.", Levels(2, 2, 2, 2), Levels(3, 3, 2, 2));
		dream.sleeping = StatusEffect("Sleep");
		dream.calories = Levels(200, 300, 400, 500);
		dream.tastes = new[] { "sweet", "sour", "bitter", "spicy" };
		dream.baseTastes = new[] { "bland" };
		dream.sleepExtension = Levels(1, 2, 2, 3);
		var nightmare = Ability<NightmareFieldAnimated>("Baku", "Nightmare Field", "Sleepers around have nightmares that hurt.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		nightmare.nightmareEffect = StatusEffect("Nightmares");
		nightmare.damage = Dices(1, 3);
		nightmare.turns = Levels(3, 4, 4, 5);
		var nap = Ability<HiruneAnimated>("Baku", "Hirune", "Takes a nap that heals.", Levels(2, 2, 2, 2), Levels(10, 9, 8, 7));
		nap.hiruneEffect = StatusEffect("Napping");
		nap.hp = Levels(1, 1, 2, 2);
		nap.turns = Levels(5, 6, 6, 7);

		var burrow = Ability<BurrowAnimated>("Mouryou", "Burrow", "Digs a hole to bury a corpse and grows stronger.", Levels(2, 2, 2, 2), Levels(5, 5, 4, 4));
		burrow.hole = Effect("Hole");
		burrow.hp = Dices(1, 4);
		burrow.buff = Levels(1, 1, 2, 2);
		burrow.buffDuration = Levels(10, 12, 14, 16);
		var lifesteal = Ability<LifestealAnimated>("Mouryou", "Lifesteal", "Bites and drinks the life it takes.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		lifesteal.damage = Dices(1, 6);
		lifesteal.sfx = Clip("lifesteal");

		var passwall = Ability<PasswallAnimated>("Nurikabe", "Passwall", "Steps into a wall and moves inside the walls.", Levels(3, 3, 3, 3), Levels(6, 5, 4, 3));
		passwall.passwallEffect = StatusEffect("Passwall");
		passwall.turns = Levels(5, 6, 7, 8);
		Ability<WallpressAnimated>("Nurikabe", "Wallpress", "Crushes a foe standing against a wall.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2)).damage = Dices(2, 4);

		var hug = Ability<FreezingHugAnimated>("Yuki-onna", "Freezing Hug", "An embrace that freezes and slows.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		hug.freezingEffect = StatusEffect("Freezing");
		hug.damage = Levels(1, 1, 2, 2);
		hug.slowdown = Levels(20, 30, 40, 50);
		hug.count = Levels(3, 3, 4, 4);

		var trees = Ability<ToweringTreesAnimated>("Kodama", "Towering Trees", "Raises trees around that block the way.", Levels(3, 3, 4, 4), Levels(6, 5, 5, 4));
		trees.tree = Effect("Tree");
		trees.count = Levels(3, 4, 5, 6);
		var mitosis = Ability<MitosisAnimated>("Kodama", "Mitosis", "Grows new kodama out of a pile of bones.", Levels(5, 5, 6, 6), Levels(10, 9, 8, 7));
		mitosis.pileOfBones = Item("Pile of Bones");
		mitosis.summonedEffect = StatusEffect("Summoned");
		mitosis.kodamaCount = Levels(1, 1, 2, 2);
		links.Add(() => mitosis.kodama = Of("Kodama").prefab);

		var charm = Ability<CharmAnimated>("Jorougumo", "Charm", "Charms a foe into fighting at her side.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		charm.charmedEffect = StatusEffect("Charmed");
		charm.count = Levels(3, 4, 4, 5);
	}

	/// <summary>A flying figure moved along a path (a projectile or a dash).</summary>
	static GameObject Projectile(string name, char glyph)
	{
		GameObject prefab = Sprited(name, glyph, 20);
		prefab.AddComponent<FollowContinousTrajectory>();
		return prefab;
	}
}
