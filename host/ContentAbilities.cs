// The abilities in the yokai's ActionPool slots (the order the brains cast them in), the brains'
// own fields, and the parts some yokai add. Each ability is a prefab holding the ability's script,
// its per-level Ability data and an icon. Slot 1 is learned from the start; the others are learned
// as the creature's level reaches actorMinLevel.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	/// <summary>
	/// Rows are picked by slot (an ability's place in its yokai's list) and give actorMinLevel for
	/// the ability's four levels. With five rows a yokai can hold at most five abilities.
	/// Ittan-momen's Binding of Stasis, its fifth, takes the last row {8, 10, 12, 14}; a sixth call
	/// for any yokai would index past the end.
	/// </summary>
	static readonly int[][] minLevels = {
		new[] { 0, 1, 4, 7 },
		new[] { 2, 5, 8, 11 },
		new[] { 4, 7, 10, 12 },
		new[] { 6, 9, 11, 13 },
		new[] { 8, 10, 12, 14 },
	};

	/// <summary>
	/// Searches the yokai list in order and returns the first entry whose name matches, so a
	/// repeated name leaves the later entry unreachable. An unknown name throws ArgumentException
	/// instead of returning null. It runs while abilities are built and again later, inside the
	/// link and setup closures.
	/// </summary>
	static Yokai Of(string name)
	{
		foreach (Yokai y in yokai) if (y.name == name) return y;
		throw new ArgumentException("no yokai " + name);
	}

	/// <summary>
	/// One value per ability level, from the first level to the fourth. The float overload carries
	/// chances and fractions such as damagePart.
	/// </summary>
	static int[] Levels(int a, int b, int c, int d) { return new[] { a, b, c, d }; }
	static float[] Levels(float a, float b, float c, float d) { return new[] { a, b, c, d }; }
	/// <summary>
	/// Four dice with the same amount and sides, one per level. The first uses the two-argument
	/// constructor and the next three pass 1, 2 and 3 as the third argument, so Dices(2, 4) yields
	/// Dice(2, 4), Dice(2, 4, 1), Dice(2, 4, 2) and Dice(2, 4, 3).
	/// </summary>
	static Dice[] Dices(int amount, int sides) { return new[] { new Dice(amount, sides), new Dice(amount, sides, 1), new Dice(amount, sides, 2), new Dice(amount, sides, 3) }; }
	/// <summary>
	/// A single array instance shared as cost, as cooldown and as the hpCost of every ability built
	/// here. Writing into it through any one ability would change the value for all of them.
	/// </summary>
	static readonly int[] Free = { 0, 0, 0, 0 };

	/// <summary>
	/// Adds the ability to the yokai's next slot: cost in sp per level, cooldown in turns per level.
	/// </summary>
	static T Ability<T>(string yokaiName, string name, string description, int[] cost, int[] cooldown) where T : AnimatedAction
	{
		// Of throws if the yokai is not registered yet, so the yokai list must be filled before
		// any of its abilities is added.
		Yokai y = Of(yokaiName);
		// The slot is the list's count before this ability is added. The order of calls in
		// AbilityPrefabs therefore fixes each ability's slot, its learn levels and which one is
		// known from the start.
		int slot = y.abilities.Count;
		// Sprited supplies the SpriteRenderer with the blank glyph at order 0, and the next line
		// swaps in a named icon. Icon makes a new sprite on each call and does not use the glyph
		// cache.
		GameObject prefab = Sprited(yokaiName + " " + name, ' ', 0);
		prefab.GetComponent<SpriteRenderer>().sprite = Icon(name);
		var ability = prefab.AddComponent<Ability>();
		ability.abilityName = name;
		ability.description = description;
		// All four levels get the same text as the description.
		ability.levelSpecific = new[] { description, description, description, description };
		// Level 0 marks the first slot as learned. The other slots get -1 and stay unlearned until
		// the creature's level reaches the matching actorMinLevel entry.
		ability.level = slot == 0 ? 0 : -1;
		ability.upgradable = true;
		ability.showInPowers = true;
		// The row is assigned by reference, so abilities in the same slot of different yokai share
		// one array.
		ability.actorMinLevel = minLevels[slot];
		ability.cost = cost;
		ability.hpCost = Free;
		ability.cooldown = cooldown;
		// Each ability gets its own hunger array of 10 per level, unlike the shared Free array.
		ability.hunger = Levels(10, 10, 10, 10);
		// The concrete script T goes on the same prefab after Ability. The caller fills T's own
		// fields through the returned reference.
		T action = prefab.AddComponent<T>();
		// Adding to the list as the last step is what moves the next call for this yokai on to the
		// following slot.
		y.abilities.Add(prefab);
		return action;
	}

	/// <summary>Sets up the brain (and any part of its own) on the yokai's prefab once it is made.</summary>
	static void Brain<T>(string yokaiName, Action<T> setup) where T : Component
	{
		// Stores a callback on the yokai that runs against its prefab once that prefab is made.
		// The StatusEffect, Effect and Item lookups inside setup run at that time, not when Brain
		// is called. A second Brain call for the same yokai replaces the first. GetComponent
		// returns null when the prefab lacks T, so the prefab must already carry that brain.
		Of(yokaiName).setup = prefab => setup(prefab.GetComponent<T>());
	}

	/// <summary>A flying figure moved along a path (a projectile or a dash).</summary>
	static GameObject Projectile(string name, char glyph)
	{
		// Order 20 draws the flying figure above items (order 5) and ability icons (order 0). Each
		// call makes a new prefab even for a repeated glyph; Fireball and Shuriken both print '*'
		// and share the one cached glyph sprite.
		GameObject prefab = Sprited(name, glyph, 20);
		prefab.AddComponent<FollowContinousTrajectory>();
		return prefab;
	}

	static void AbilityPrefabs()
	{
		// Oni's first call takes slot 0. That makes it learned at the start, with actorMinLevel
		// {0, 1, 4, 7}, a cost of 4, 4, 5, 5 sp and a cooldown of 4, 4, 3, 3 turns.
		var oni = Ability<BreathFireAnimated>("Oni", "Breathe Fire", "Breathes a line of fire that burns.", Levels(4, 4, 5, 5), Levels(4, 4, 3, 3));
		oni.fireBreath = Effect("Fire Breath");
		oni.fireCloud = Effect("Fire Cloud");
		oni.burningEffect = StatusEffect("Burning");
		oni.fireLineLength = Levels(3, 4, 4, 5);
		oni.fireDamage = Dices(1, 4);
		oni.fireCloudLifeSpan = 0.5f;
		oni.burnDuration = Levels(2, 3, 3, 4);
		// Oni's second call takes slot 1, so Impale starts unlearned (level -1) and uses
		// actorMinLevel {2, 5, 8, 11}.
		var impale = Ability<ImpaleAnimated>("Oni", "Impale", "Charges in a line and impales the first foe.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		impale.tacklingOni = Projectile("Tackling Oni", 'O');
		impale.bleedingEffect = StatusEffect("Bleeding");
		impale.damage = Dices(2, 4);
		impale.bleedingTurns = Levels(2, 3, 4, 5);
		impale.range = Levels(3, 4, 5, 6);
		impale.sfx = Clip("impale");
		// The returned action is used only to set damage; Shake has no other field set here.
		Ability<ShakeAnimated>("Oni", "Shake", "Stamps so hard that everything around is hurt.", Levels(4, 4, 5, 5), Levels(5, 5, 4, 4)).damage = Dices(1, 6);
		var strike = Ability<OniStrikeAnimated>("Oni", "Oni Strike", "A blow that throws the foe back and stuns it.", Levels(5, 5, 6, 6), Levels(6, 5, 5, 4));
		strike.paralyzedEffect = StatusEffect("Paralyzed");
		strike.damage = Dices(2, 6);
		strike.count = Levels(1, 2, 2, 3);
		strike.sfx = Clip("oni strike");

		// The demon form gets a single ability. Its Free cooldown means zero turns at every level.
		var bakunyan = Ability<BakunyanAnimated>("Nekomata Demon", "Bakunyan", "Throws a burning cat that bursts on whoever it meets.", Levels(2, 2, 3, 3), Free);
		bakunyan.bakunyan = Projectile("Burning Cat", 'c');
		bakunyan.explosion = Effect("Fire Cloud");
		bakunyan.damage = Dices(2, 4);
		bakunyan.radius = Levels(1, 1, 1, 1);

		var illuminate = Ability<IlluminateAnimated>("Chochin Obake", "Illuminate", "A flash of light blinds those around.", Levels(3, 3, 4, 4), Levels(4, 4, 3, 3));
		illuminate.statusEffect = StatusEffect("Blinded");
		illuminate.effectStrength = Dices(1, 3);
		illuminate.effectDuration = Levels(3, 4, 5, 6);
		illuminate.effectRadius = Levels(2, 2, 3, 3);
		// The LanternShapeAnimated script is reused for Karakasa's Umbrella Shape further on. Only
		// the status effect it applies differs between the two.
		var lantern = Ability<LanternShapeAnimated>("Chochin Obake", "Lantern Shape", "Becomes a plain lantern and mends while still.", Levels(2, 2, 2, 2), Levels(6, 5, 4, 3));
		lantern.lanternized = StatusEffect("Objectified");
		lantern.hpRestoreTime = Levels(3, 3, 2, 2);
		lantern.caloriesPerTurn = Levels(1, 1, 1, 1);

		var fade = Ability<FadeAnimated>("Aobouzu", "Fade", "Disappears from sight; the next blow hits harder.", Levels(3, 3, 4, 4), Levels(8, 7, 6, 5));
		fade.invisible = StatusEffect("Invisible");
		fade.turns = Levels(4, 5, 6, 7);
		fade.damageMultiplier = Levels(2, 2, 3, 3);
		fade.evasionBonus = Levels(10, 15, 20, 25);
		var scream = Ability<ScreamAnimated>("Aobouzu", "Scream", "A screech that terrifies all who hear it.", Levels(3, 3, 4, 4), Levels(6, 5, 5, 4));
		scream.terrified = StatusEffect("Terrified");
		scream.toHitPenalty = Levels(5, 8, 10, 12);
		scream.turns = Levels(3, 3, 4, 5);
		var emesis = Ability<EmesisAnimated>("Aobouzu", "Emesis", "Spits a pool of slime that hurts whoever steps in.", Levels(2, 2, 3, 3), Levels(3, 3, 2, 2));
		emesis.slimyPool = Effect("Slimy Pool");
		emesis.damage = Dices(1, 4);
		emesis.count = Levels(2, 3, 3, 4);
		// Aobouzu's fourth call takes slot 3 with actorMinLevel {6, 9, 11, 13}. It uses the same
		// Slimy Pool effect that Emesis spits, which is how its pools can be found.
		var evolution = Ability<EvolutionAnimated>("Aobouzu", "Evolution", "Its slime pools rise as little monks.", Levels(5, 5, 6, 6), Levels(8, 7, 6, 5));
		evolution.slimyPool = Effect("Slimy Pool");
		evolution.miniMe = Effect("Mini Aobouzu");
		evolution.damage = Dices(1, 4);
		// The brain keeps its own references to the Invisible and Terrified effects that Fade and
		// Scream apply.
		Brain<AobouzuBrain>("Aobouzu", brain => {
			brain.invisible = StatusEffect("Invisible");
			brain.terrified = StatusEffect("Terrified");
		});

		var shuriken = Ability<SpiritShurikenAnimated>("Hanya", "Spirit Shuriken", "Throws a blade of spirit at a foe in sight.", Levels(2, 2, 3, 3), Free);
		shuriken.missile = Projectile("Shuriken", '*');
		shuriken.damage = Dices(1, 6);
		var maiden = Ability<IronMaidenAnimated>("Hanya", "Iron Maiden", "Spikes that hurt whoever strikes her.", Levels(3, 3, 4, 4), Levels(8, 7, 6, 5));
		maiden.ironMaiden = StatusEffect("Iron Maiden");
		maiden.damagePart = Levels(0.25f, 0.3f, 0.4f, 0.5f);
		maiden.turns = Levels(4, 5, 5, 6);
		// The cost is Free, so Syphon Spirit needs no sp at any level, and only its cooldown
		// limits it.
		Ability<SyphonSpiritAnimated>("Hanya", "Syphon Spirit", "Drains the spirit energy of a foe beside her.", Free, Levels(4, 4, 3, 3)).amount = Levels(3, 4, 5, 6);
		var mask = Ability<ShinigamiMaskAnimated>("Hanya", "Shinigami Mask", "The death god's mask: she cannot die while she wears it.", Levels(5, 5, 6, 6), Levels(15, 14, 13, 12));
		mask.shinigamiMask = StatusEffect("Shinigami Mask");
		mask.turns = Levels(3, 4, 4, 5);
		Brain<HanyaBrain>("Hanya", brain => {
			brain.ironMaiden = StatusEffect("Iron Maiden");
			brain.shinigamiMask = StatusEffect("Shinigami Mask");
		});

		// The chance is a float per level rising from 0.6 to 0.9, and count is the per-level
		// number that goes with it.
		var peace = Ability<BindingOfPeaceAnimated>("Ittan-momen", "Binding of Peace", "Binds a foe's hands so it cannot strike.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		peace.peaceEffect = StatusEffect("Pacified");
		peace.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		peace.count = Levels(2, 3, 3, 4);
		var silence = Ability<BindingOfSilenceAnimated>("Ittan-momen", "Binding of Silence", "Binds a foe's head so it cannot use powers.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		silence.silenceEffect = StatusEffect("Silenced");
		silence.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		silence.count = Levels(2, 3, 3, 4);
		// Warp sets no fields beyond cost and cooldown. The call still matters because it takes
		// slot 2, which pushes Ultimate Binding and Binding of Stasis to slots 3 and 4.
		Ability<WarpAnimated>("Ittan-momen", "Warp", "Wraps around a foe and swaps places with it.", Levels(2, 2, 2, 2), Levels(4, 4, 3, 3));
		var mass = Ability<UltimateBindingAnimated>("Ittan-momen", "Ultimate Binding", "Binds every foe around.", Levels(6, 6, 7, 7), Levels(8, 7, 6, 5));
		mass.pacifiedEffect = StatusEffect("Pacified");
		mass.silencedEffect = StatusEffect("Silenced");
		mass.effectRadius = Levels(2, 2, 3, 3);
		mass.count = Levels(2, 3, 3, 4);
		// Binding of Stasis is Ittan-momen's fifth call and uses the last row of minLevels.
		var stasis = Ability<BindingOfStasisAnimated>("Ittan-momen", "Binding of Stasis", "Binds a foe's legs so it cannot move.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		stasis.immobilizedEffect = StatusEffect("Immobilized");
		stasis.chance = Levels(0.6f, 0.7f, 0.8f, 0.9f);
		stasis.count = Levels(2, 3, 3, 4);

		var spin = Ability<SpinWebAnimated>("Jorougumo", "Spin Web", "Spins a web on a tile in sight.", Levels(2, 2, 3, 3), Levels(3, 3, 2, 2));
		spin.spiderWeb = Effect("Spider Web");
		spin.range = Levels(3, 4, 4, 5);
		spin.stuckFor = Levels(2, 2, 3, 3);
		var kiss = Ability<PoisonKissAnimated>("Jorougumo", "Poison Kiss", "A kiss that poisons.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		kiss.poisonEffect = StatusEffect("Poisoned");
		kiss.damage = Dices(1, 3);
		kiss.count = Levels(3, 4, 4, 5);
		var charm = Ability<CharmAnimated>("Jorougumo", "Charm", "Charms a foe into fighting at her side.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		charm.charmedEffect = StatusEffect("Charmed");
		charm.count = Levels(3, 4, 4, 5);
		var thread = Ability<EnchantedThreadAnimated>("Jorougumo", "Enchanted Thread", "Enchants the webs nearby: they poison and charm.", Levels(4, 4, 5, 5), Levels(5, 5, 4, 4));
		thread.spiderWeb = Effect("Spider Web");
		thread.enchantedSpiderWeb = Effect("Enchanted Web");
		thread.webEnchantingEffect = Effect("Web Being Enchanted");
		thread.bonusCount = Levels(0, 1, 1, 2);
		thread.durability = Levels(2, 2, 3, 3);
		Brain<JorougumoBrain>("Jorougumo", brain => {
			brain.poison = StatusEffect("Poisoned");
			brain.immobilized = StatusEffect("Immobilized");
			brain.charmed = StatusEffect("Charmed");
			brain.spiderWeb = Effect("Spider Web");
		});

		var taste = Ability<TasteAnimated>("Karakasa", "Taste", "A long lick that may paralyze.", Levels(2, 2, 3, 3), Levels(3, 3, 2, 2));
		taste.paralyzedEffect = StatusEffect("Paralyzed");
		taste.chance = Levels(0.5f, 0.6f, 0.7f, 0.8f);
		taste.count = Levels(1, 2, 2, 3);
		Ability<GlideAnimated>("Karakasa", "Glide", "Opens and glides along a line.", Levels(1, 1, 2, 2), Levels(3, 3, 2, 2)).range = Levels(3, 4, 5, 6);
		var umbrella = Ability<LanternShapeAnimated>("Karakasa", "Umbrella Shape", "Becomes a plain umbrella and mends while still.", Levels(2, 2, 2, 2), Levels(6, 5, 4, 3));
		umbrella.lanternized = StatusEffect("Umbrellized");
		umbrella.hpRestoreTime = Levels(3, 3, 2, 2);
		umbrella.caloriesPerTurn = Levels(1, 1, 1, 1);
		var kaiten = Ability<KaitenAnimated>("Karakasa", "Kaiten", "Spins and strikes all around, stunning.", Levels(4, 4, 5, 5), Levels(5, 5, 4, 4));
		kaiten.paralyzedEffect = StatusEffect("Paralyzed");
		kaiten.damage = Dices(1, 4);
		kaiten.count = Levels(1, 1, 2, 2);
		Brain<KarakasaBrain>("Karakasa", brain => {
			brain.paralyzed = StatusEffect("Paralyzed");
			brain.umbrellized = StatusEffect("Umbrellized");
		});

		var tanuki = Ability<CoinTossAnimated>("Tanuki", "Coin Toss", "Flips a lucky coin at a foe: it heals or hurts.", Levels(2, 2, 3, 3), Levels(2, 2, 2, 2));
		tanuki.effect = Dices(1, 6);
		Ability<TranslocateAnimated>("Tanuki", "Translocate", "Vanishes and appears on a tile in sight.", Levels(3, 3, 3, 3), Levels(5, 4, 4, 3));
		var torment = Ability<TormentAnimated>("Tanuki", "Torment", "A frightful face makes those around bleed.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		torment.bleeding = StatusEffect("Bleeding");
		torment.hpLossOnTurn = Levels(1, 1, 2, 2);
		torment.hpLossOnMovement = Levels(1, 2, 2, 3);
		torment.turns = Levels(3, 3, 4, 4);
		// Free for both cost and cooldown: no sp and no wait at any level.
		Ability<CancelShapeshiftingAnimated>("Tanuki", "Cancel Shapeshifting", "Drops a borrowed shape.", Free, Free)
			.shapeshiftedEffect = StatusEffect("Shapeshifted");

		var dream = Ability<DreamFuelAnimated>("Baku", "Dream Fuel", "Devours the dreams of a sleeper and prolongs its sleep.", Levels(2, 2, 2, 2), Levels(3, 3, 2, 2));
		dream.sleeping = StatusEffect("Sleep");
		dream.calories = Levels(200, 300, 400, 500);
		dream.tastes = new[] { "sweet", "sour", "bitter", "spicy" };
		dream.baseTastes = new[] { "bland", "mellow", "rich", "heavenly" };
		dream.sleepExtension = Levels(1, 2, 2, 3);
		var nightmare = Ability<NightmareFieldAnimated>("Baku", "Nightmare Field", "Sleepers around have nightmares that hurt.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		nightmare.nightmareEffect = StatusEffect("Nightmares");
		nightmare.damage = Dices(1, 3);
		nightmare.turns = Levels(3, 4, 4, 5);
		var nap = Ability<HiruneAnimated>("Baku", "Hirune", "Takes a nap that heals.", Levels(2, 2, 2, 2), Levels(10, 9, 8, 7));
		nap.hiruneEffect = StatusEffect("Napping");
		nap.hp = Levels(1, 1, 2, 2);
		nap.turns = Levels(5, 6, 6, 7);

		var hamstring = Ability<HamstringAnimated>("Kamaitachi", "Hamstring", "A cut behind the knee: the foe cannot move.", Levels(2, 2, 3, 3), Levels(3, 3, 2, 2));
		hamstring.immobilizedEffect = StatusEffect("Immobilized");
		hamstring.damage = Dices(1, 4);
		hamstring.turns = Levels(1, 2, 2, 3);
		var lingchi = Ability<LingchiAnimated>("Kamaitachi", "Lingchi", "Many small cuts.", Levels(3, 3, 4, 4), Levels(4, 4, 3, 3));
		lingchi.damage = Dices(1, 2);
		lingchi.cuts = Levels(2, 3, 3, 4);
		// The healing dice are written out by hand because both amount and sides change across
		// levels, which Dices cannot express: (1, 6), (2, 4), (2, 6), (3, 6).
		Ability<MedicineAnimated>("Kamaitachi", "Medicine", "Heals its own wounds; later also cures ailments.", Levels(3, 3, 4, 4), Levels(6, 5, 5, 4))
			.healing = new[] { new Dice(1, 6), new Dice(2, 4), new Dice(2, 6), new Dice(3, 6) };
		var tatsumaki = Ability<TatsumakiAnimated>("Kamaitachi", "Tatsumaki", "A whirlwind that cuts all around and speeds it up.", Levels(4, 4, 5, 5), Levels(8, 7, 6, 5));
		tatsumaki.hastedEffect = StatusEffect("Hasted");
		tatsumaki.damage = Dices(1, 3);
		tatsumaki.turns = Levels(3, 4, 4, 5);
		Brain<KamaitachiBrain>("Kamaitachi", brain => brain.hastedEffect = StatusEffect("Hasted"));

		var arrow = Ability<KiArrowAnimated>("Kannushi", "Ki Arrow", "Shoots an arrow of ki at a foe in sight.", Levels(2, 2, 3, 3), Free);
		arrow.missile = Projectile("Ki Arrow", '-');
		arrow.damage = Dices(1, 6);
		var echo = Ability<KiEchoAnimated>("Kannushi", "Ki Echo", "Calls up an echo that hurts whoever breaks it.", Levels(3, 3, 4, 4), Levels(5, 5, 4, 4));
		echo.damage = Levels(3, 4, 5, 6);
		echo.lifetime = Levels(5, 6, 7, 8);
		// Hibiki's prefab does not exist while abilities are built, so the assignment is queued.
		// Build runs the queue at its very end. Of is evaluated at that point, so Hibiki must be
		// in the yokai list by then.
		links.Add(() => echo.hibiki = Of("Hibiki").prefab);
		var stance = Ability<KiStanceAnimated>("Kannushi", "Ki Stance", "Meditates, gathering spirit energy.", Free, Levels(12, 11, 10, 9));
		stance.meditation = StatusEffect("Meditation");
		stance.sp = Levels(2, 2, 3, 3);
		stance.turns = Levels(8, 8, 9, 9);
		var exorcism = Ability<MassExorcismAnimated>("Kannushi", "Mass Exorcism", "Purifies the weak and hurts those nearby.", Levels(6, 6, 7, 7), Free);
		exorcism.damage = Dices(1, 6);
		exorcism.radius = Levels(2, 2, 2, 2);
		exorcism.purgeLimit = Levels(3, 4, 5, 6);
		Brain<KannushiBrain>("Kannushi", brain => brain.meditation = StatusEffect("Meditation"));

		var kazekiri = Ability<KazekiriAnimated>("Karasu Tengu", "Kazekiri", "A cut of wind along a line.", Levels(2, 2, 3, 3), Levels(2, 2, 2, 1));
		kazekiri.damage = Dices(2, 4);
		kazekiri.range = Levels(3, 4, 4, 5);
		var smoke = Ability<SmokescreenAnimated>("Karasu Tengu", "Smokescreen", "Smoke that blocks sight.", Levels(3, 3, 4, 4), Levels(6, 6, 5, 5));
		smoke.smokeCloud = Effect("Smoke Cloud");
		smoke.radius = Levels(1, 1, 2, 2);
		smoke.turns = Levels(3, 4, 5, 6);
		Ability<BlindSpotAnimated>("Karasu Tengu", "Blind Spot", "Leaps behind a foe.", Levels(2, 2, 2, 2), Levels(4, 4, 3, 3)).range = Levels(2, 3, 3, 4);
		var synchro = Ability<SynchroStrikeAnimated>("Karasu Tengu", "Synchro Strike", "Gathers strength, then strikes a foe in sight.", Levels(5, 5, 6, 6), Levels(6, 6, 5, 5));
		synchro.damage = Dices(3, 6);
		// Charging is added to the same ability prefab as the strike. Its Charging status effect
		// is also the one the Karasu Tengu brain receives below.
		var charging = synchro.gameObject.AddComponent<Charging>();
		charging.chargingStatusEffect = StatusEffect("Charging");
		charging.turns = Levels(3, 3, 2, 2);
		Brain<KarasuTenguBrain>("Karasu Tengu", brain => {
			brain.smokeCloudEffect = Effect("Smoke Cloud");
			brain.synchroStrikeChargingEffect = StatusEffect("Charging");
		});

		var bullet = Ability<AuraBulletAnimated>("Kitsune", "Aura Bullet", "Shoots foxfire at a foe in sight.", Levels(2, 2, 3, 3), Free);
		bullet.missile = Projectile("Foxfire", 'o');
		bullet.damage = Dices(1, 6);
		var bubble = Ability<AuraBubbleAnimated>("Kitsune", "Aura Bubble", "A bubble that takes the next blow.", Levels(3, 3, 3, 3), Free);
		bubble.bubbled = StatusEffect("Bubbled Up");
		bubble.turns = Levels(10, 12, 14, 16);
		Ability<RechargeAnimated>("Kitsune", "Recharge", "Gathers spirit energy at once.", Free, Levels(10, 9, 8, 7)).sp = Levels(4, 5, 6, 7);
		var railgun = Ability<AuraRailgunAnimated>("Kitsune", "Aura Railgun", "A beam of foxfire through everything in a row.", Levels(5, 5, 6, 6), Levels(6, 5, 5, 4));
		railgun.shot = Projectile("Beam", '=');
		railgun.damage = Dices(2, 6);
		railgun.range = Levels(4, 5, 6, 7);
		Brain<KitsuneBrain>("Kitsune", brain => brain.bubbled = StatusEffect("Bubbled Up"));

		var slash = Ability<SlashAnimated>("Mouryou", "Slash", "A slash that makes the foe bleed.", Levels(2, 2, 3, 3), Levels(3, 3, 2, 2));
		slash.bleedingEffect = StatusEffect("Bleeding");
		slash.damage = Dices(1, 6);
		slash.bleedingTurns = Levels(3, 4, 5, 6);
		var sprint = Ability<SprintAnimated>("Mouryou", "Sprint", "Runs faster for a while.", Levels(2, 2, 2, 2), Levels(8, 7, 6, 5));
		sprint.sprinting = StatusEffect("Sprinting");
		sprint.turns = Levels(3, 4, 5, 6);
		var burrow = Ability<BurrowAnimated>("Mouryou", "Burrow", "Digs a hole to bury a corpse and grows stronger.", Levels(2, 2, 2, 2), Levels(5, 5, 4, 4));
		burrow.hole = Effect("Hole");
		burrow.hp = Dices(1, 4);
		burrow.buff = Levels(1, 1, 2, 2);
		burrow.buffDuration = Levels(10, 12, 14, 16);
		var lifesteal = Ability<LifestealAnimated>("Mouryou", "Lifesteal", "Bites and drinks the life it takes.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		lifesteal.damage = Dices(1, 6);
		lifesteal.sfx = Clip("lifesteal");
		Brain<MouryouBrain>("Mouryou", brain => {
			brain.bleeding = StatusEffect("Bleeding");
			brain.sprinting = StatusEffect("Sprinting");
			brain.burrowed = StatusEffect("Buffed");
			// MouryouCorpseEating is added to the yokai's prefab only when setup runs. Its two
			// foods come from the item registry, whose lookup throws if either name is missing.
			brain.gameObject.AddComponent<MouryouCorpseEating>().hpRestoringFood = new[] { Item("Corpse"), Item("Pile of Bones") };
		});

		var fire = Ability<ConjureFireAnimated>("Nekomata", "Conjure Fire", "Throws a ball of fire that sets its target alight.", Levels(3, 3, 4, 4), Free);
		fire.fireball = Projectile("Fireball", '*');
		fire.onFireEffect = StatusEffect("Burning");
		fire.fireballDamage = Dices(1, 6);
		fire.fireballToHit = Levels(0, 2, 4, 6);
		fire.onFireDamage = Dices(1, 2);
		fire.onFireTurns = Levels(2, 3, 3, 4);
		var curse = Ability<CurseAnimated>("Nekomata", "Curse", "Curses a creature in sight: it is easier to hit and hurt.", Levels(3, 3, 4, 4), Free);
		curse.cursedEffect = StatusEffect("Cursed");
		curse.penalty = Levels(2, 3, 4, 5);
		curse.turns = Levels(4, 5, 6, 7);
		var playthings = Ability<DeadPlaythingsAnimated>("Nekomata", "Dead Playthings", "Raises piles of bones as puppets.", Levels(4, 4, 5, 5), Free);
		playthings.pileOfBones = Item("Pile of Bones");
		playthings.summonedEffect = StatusEffect("Summoned");
		playthings.count = Levels(1, 2, 2, 3);
		// The plaything is the Karakasa yokai prefab. It is linked late for the same reason as
		// Hibiki: that prefab is made after the abilities.
		links.Add(() => playthings.plaything = Of("Karakasa").prefab);
		var demon = Ability<DemonFormAnimated>("Nekomata", "Demon Form", "Drops its disguise for a while.", Levels(5, 5, 6, 6), Levels(15, 14, 13, 12));
		demon.demonFormEffect = StatusEffect("Demon Form");
		demon.turns = Levels(4, 5, 6, 7);
		// The demon form swaps in the Nekomata Demon prefab. That prefab is likewise only
		// available once the link queue runs.
		links.Add(() => demon.demon = Of("Nekomata Demon").prefab);
		Brain<NekomataBrain>("Nekomata", brain => {
			brain.onFire = StatusEffect("Burning");
			brain.cursed = StatusEffect("Cursed");
			// This setup reads both the item registry and the yokai list's order. The index of
			// Nekomata Demon depends on where it sits in that list.
			brain.pileOfBones = Item("Pile of Bones");
			// A nekomata player who dies comes back as the demon it hides.
			brain.gameObject.AddComponent<HitodamaDeath>().hitodamaIndex = yokai.IndexOf(Of("Nekomata Demon"));
		});

		var guard = Ability<GuardAnimated>("Nurikabe", "Guard", "Stands on guard: harder to hurt.", Levels(2, 2, 3, 3), Free);
		guard.protectedEffect = StatusEffect("Protected");
		guard.armour = Levels(3, 4, 5, 6);
		guard.turns = Levels(3, 3, 4, 5);
		Ability<CrushAnimated>("Nurikabe", "Crush", "Falls on a foe beside it.", Levels(3, 3, 4, 4), Free).damage = Dices(2, 5);
		var passwall = Ability<PasswallAnimated>("Nurikabe", "Passwall", "Steps into a wall and moves inside the walls.", Levels(3, 3, 3, 3), Levels(6, 5, 4, 3));
		passwall.passwallEffect = StatusEffect("Passwall");
		passwall.turns = Levels(5, 6, 7, 8);
		Ability<WallpressAnimated>("Nurikabe", "Wallpress", "Crushes a foe standing against a wall.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2)).damage = Dices(2, 4);
		Brain<NurikabeBrain>("Nurikabe", brain => {
			brain.protectedEffect = StatusEffect("Protected");
			brain.passwallEffect = StatusEffect("Passwall");
		});

		var icicle = Ability<ThrowIcicleAnimated>("Yuki-onna", "Throw Icicle", "Throws an icicle at a foe in sight.", Levels(2, 2, 3, 3), Free);
		icicle.missile = Projectile("Icicle", '|');
		icicle.damage = Dices(1, 5);
		var hug = Ability<FreezingHugAnimated>("Yuki-onna", "Freezing Hug", "An embrace that freezes and slows.", Levels(3, 3, 4, 4), Free);
		hug.freezingEffect = StatusEffect("Freezing");
		hug.damage = Levels(1, 1, 2, 2);
		hug.slowdown = Levels(20, 30, 40, 50);
		hug.count = Levels(3, 3, 4, 4);
		var winter = Ability<WinterAnimated>("Yuki-onna", "Winter", "Covers the ground around with snow.", Levels(4, 4, 5, 5), Levels(6, 5, 5, 4));
		winter.snowpatch = Effect("Snow Patch");
		winter.radius = Levels(2, 2, 3, 3);
		winter.turns = Levels(8, 10, 12, 14);
		var vaporize = Ability<VaporizeAnimated>("Yuki-onna", "Vaporize", "Turns to mist: blows pass through her.", Levels(3, 3, 4, 4), Levels(10, 9, 8, 7));
		vaporize.vaporized = StatusEffect("Vaporized");
		vaporize.turns = Levels(3, 4, 4, 5);
		Brain<YukiOnnaBrain>("Yuki-onna", brain => {
			brain.freezing = StatusEffect("Freezing");
			brain.vaporized = StatusEffect("Vaporized");
			brain.snowpatch = Effect("Snow Patch");
		});

		var smile = Ability<SmileAnimated>("Nopperabou", "Smile", "Its smile raises a corpse as another faceless one.", Levels(4, 4, 5, 5), Levels(10, 9, 8, 7));
		smile.corpse = Item("Corpse");
		smile.summonedEffect = StatusEffect("Summoned");
		smile.count = Levels(1, 1, 2, 2);
		// Nopperabou's ability points at Nopperabou's own prefab. The ability is built before the
		// prefab that will carry it, so the link must wait.
		links.Add(() => smile.nopperabou = Of("Nopperabou").prefab);
		Brain<NopperabouBrain>("Nopperabou", brain => brain.corpse = Item("Corpse"));

		var grass = Ability<SoftGrassAnimated>("Kodama", "Soft Grass", "Grows grass that heals kodama.", Levels(2, 2, 3, 3), Levels(4, 4, 3, 3));
		grass.grass = Effect("Grass");
		grass.healing = Dices(1, 2);
		grass.radius = Levels(1, 1, 2, 2);
		grass.turns = Levels(10, 12, 14, 16);
		var shrubs = Ability<SpikyShrubsAnimated>("Kodama", "Spiky Shrubs", "Grows thorny shrubs on a tile in sight.", Levels(3, 3, 4, 4), Levels(3, 3, 2, 2));
		shrubs.shrub = Effect("Shrub");
		shrubs.damage = Dices(1, 3);
		shrubs.radius = Levels(0, 1, 1, 1);
		shrubs.turns = Levels(6, 7, 8, 9);
		var trees = Ability<ToweringTreesAnimated>("Kodama", "Towering Trees", "Raises trees around that block the way.", Levels(3, 3, 4, 4), Levels(6, 5, 5, 4));
		trees.tree = Effect("Tree");
		trees.count = Levels(3, 4, 5, 6);
		var mitosis = Ability<MitosisAnimated>("Kodama", "Mitosis", "Grows new kodama out of a pile of bones.", Levels(5, 5, 6, 6), Levels(10, 9, 8, 7));
		mitosis.pileOfBones = Item("Pile of Bones");
		mitosis.summonedEffect = StatusEffect("Summoned");
		mitosis.kodamaCount = Levels(1, 1, 2, 2);
		// Mitosis needs the Kodama prefab, the same self-reference case as Nopperabou's Smile.
		links.Add(() => mitosis.kodama = Of("Kodama").prefab);
		Brain<KodamaBrain>("Kodama", brain => {
			brain.grassEffect = Effect("Grass");
			brain.shrubsEffect = Effect("Shrub");
			brain.pileOfBones = Item("Pile of Bones");
			// These chances are plain floats on the brain, set once and not per ability level.
			brain.spawnGrassChance = 0.3f;
			brain.spawnShrubsChance = 0.1f;
		});
	}
}
