// The 22 yokai in their fixed order (the code names some by index: 5 the experience creature,
// 7 immune to webs, 8/2/10/15/21 the starters, 9 starts with an amulet, 20 the tutorial's
// ambusher, a skeleton that resting does not heal), each a prefab with the parts the scripts fetch, and the yokai registry.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	/// <summary>
	/// A template for one yokai species. YokaiPrefab turns it into a prefab, and MakeYokaiIndex
	/// turns it into an index entry.
	/// </summary>
	public class Yokai
	{
		public string name;
		public char glyph;
		public Type brain;
		public int tier;
		/// <summary>
		/// These defaults hold unless BuildYokai overrides them on the returned object.
		/// </summary>
		public bool playable = true;
		public bool countsAsKill = true;
		/// <summary>False for a skeleton: its hp comes back with no rest.</summary>
		public bool restHeals = true;
		public int hp, sp;
		public Dice damage;
		/// <summary>
		/// Speed defaults to 100. Hitodama and Nurikabe lower it to 80, and Kamaitachi raises it to
		/// 150.
		/// </summary>
		public int toHit, evasion, armour, speed = 100;
		public GameObject prefab;
		/// <summary>Ability slots 1..4, filled by AbilityPrefabs.</summary>
		public List<GameObject> abilities = new List<GameObject>();
		/// <summary>Sets the brain's fields and adds the yokai's own parts.</summary>
		public Action<GameObject> setup;
	}

	/// <summary>
	/// A species is identified by its position here: HITODAMA and BOSS index into it, and
	/// MakeYokaiIndex builds its string keys from the position.
	/// </summary>
	public static readonly List<Yokai> yokai = new List<Yokai>();
	public static RuntimeAnimatorController puppetController;
	public static GameObject attackAction, noAttackAction, minimapSymbol, miniHealthBar;

	public const int HITODAMA = 5;
	public const int BOSS = 0;

	/// <summary>
	/// Appends the new species and returns it, so the caller can change fields that Add does not
	/// take.
	/// </summary>
	static Yokai Add(string name, char glyph, Type brain, int tier, int hp, int sp, Dice damage, int toHit, int evasion, int armour)
	{
		var y = new Yokai { name = name, glyph = glyph, brain = brain, tier = tier, hp = hp, sp = sp, damage = damage, toHit = toHit, evasion = evasion, armour = armour };
		yokai.Add(y);
		return y;
	}

	/// <summary>
	/// The order matters. YokaiPrefab reads puppetController, attackAction, noAttackAction,
	/// miniHealthBar and each species' abilities, so all of these are set up before the final loop.
	/// </summary>
	static void BuildYokai()
	{
		Add("Oni", 'O', typeof(OniBrain), 3, 30, 12, new Dice(2, 6), 12, 8, 3);
		Add("Nekomata Demon", 'D', typeof(NekomataDemonBrain), 4, 26, 14, new Dice(2, 5), 14, 12, 2).playable = false;
		Add("Chochin Obake", 'C', typeof(MonsterBrain), 0, 12, 8, new Dice(1, 4), 5, 6, 0);
		Add("Aobouzu", 'A', typeof(AobouzuBrain), 2, 22, 10, new Dice(2, 4), 10, 8, 1);
		Add("Hanya", 'H', typeof(HanyaBrain), 3, 28, 14, new Dice(2, 5), 12, 12, 2);
		// The sixth Add, at index 5, matching HITODAMA.
		Yokai hitodama = Add("Hitodama", 'w', typeof(HitodamaBrain), 0, 1, 0, new Dice(1, 1), 0, 5, 0);
		hitodama.countsAsKill = false;
		hitodama.speed = 80;
		Add("Ittan-momen", 'I', typeof(IttanMomenBrain), 1, 16, 10, new Dice(1, 6), 8, 12, 0);
		Add("Jorougumo", 'J', typeof(JorougumoBrain), 2, 22, 12, new Dice(2, 4), 10, 10, 1);
		Add("Karakasa", 'K', typeof(KarakasaBrain), 0, 14, 6, new Dice(1, 4), 6, 8, 0);
		Add("Tanuki", 'R', typeof(MonsterBrain), 1, 16, 8, new Dice(1, 6), 8, 8, 1);
		Add("Baku", 'B', typeof(MonsterBrain), 0, 15, 8, new Dice(1, 4), 5, 5, 1);
		Add("Kamaitachi", 'W', typeof(KamaitachiBrain), 1, 13, 8, new Dice(2, 3), 10, 14, 0).speed = 150;
		Add("Kannushi", 'P', typeof(KannushiBrain), 3, 24, 16, new Dice(1, 8), 12, 10, 2);
		Add("Karasu Tengu", 'T', typeof(KarasuTenguBrain), 3, 26, 12, new Dice(2, 5), 14, 14, 2);
		Add("Kitsune", 'F', typeof(KitsuneBrain), 1, 15, 12, new Dice(1, 6), 9, 12, 0);
		Add("Mouryou", 'M', typeof(MouryouBrain), 1, 18, 6, new Dice(1, 6), 8, 8, 1);
		Add("Nekomata", 'N', typeof(NekomataBrain), 2, 20, 12, new Dice(2, 4), 10, 12, 1);
		Yokai nurikabe = Add("Nurikabe", 'Z', typeof(NurikabeBrain), 2, 30, 8, new Dice(2, 4), 8, 2, 5);
		nurikabe.speed = 80;
		Add("Yuki-onna", 'Y', typeof(YukiOnnaBrain), 2, 20, 14, new Dice(2, 4), 10, 10, 1);
		Yokai hibiki = Add("Hibiki", 'e', typeof(HibikiBrain), 0, 5, 0, new Dice(1, 2), 5, 5, 0);
		hibiki.playable = false;
		hibiki.countsAsKill = false;
		// Nopperabou is at index 20.
		Add("Nopperabou", 'Q', typeof(NopperabouBrain), 0, 14, 6, new Dice(1, 5), 6, 6, 0).restHeals = false;
		Add("Kodama", 'G', typeof(KodamaBrain), 0, 12, 10, new Dice(1, 4), 5, 8, 0);

		var clipNames = new[] {
			"Attack", "BindHands", "BindHead", "BindLegs", "Breath", "Burrow", "Charm", "CoinToss", "DevourNightmares", "ShadowTrap", "PoisonNets",
			"ShadowSpikes", "Disappear", "FreezingHug", "Nap", "Illuminate", "Impale", "IronMaiden", "Lanternize", "Lifesteal", "SummonFamily",
			"NightmareField", "Shutter", "Passwall", "Intimidate", "SummonTrees", "Teleport", "MassBinding", "WallPress",
			"Shake", "Guard", "Crush", "Slash", "Sprint", "Smile", "Scream", "SpiritShuriken", "SyphonSpirit", "ShinigamiMask", "KiArrow", "KiEcho",
			"KiStance", "MassExorcism", "AuraBullet", "AuraBubble", "Recharge", "AuraRailgun", "SpinWeb", "PoisonKiss", "Hamstring", "Lingchi",
			"Medicine", "Tatsumaki", "Taste", "Glide", "Kaiten", "Kazekiri", "Smokescreen", "BlindSpot", "SynchroStrike", "SoftGrass", "SpikyShrubs",
			"ConjureFire", "Curse", "DeadPlaythings", "DemonForm", "Bakunyan", "ThrowIcicle", "Winter", "Vaporize" };
		// Every clip name is paired with the same length of 0.4 before the controller is built
		// from them.
		var clipLengths = new KeyValuePair<string, float>[clipNames.Length];
		for (int i = 0; i < clipNames.Length; i++) clipLengths[i] = new KeyValuePair<string, float>(clipNames[i], 0.4f);
		puppetController = EngineHost.Controller("Yokai", clipLengths);

		// These are shared prefabs, and one of them fills slot 0 of every yokai's action pool.
		attackAction = Sprited("Attack", ' ', 0);
		attackAction.AddComponent<AttackActionAnimated>();
		noAttackAction = Sprited("No Attack", ' ', 0);
		noAttackAction.AddComponent<HitodamaAttackAction>();

		minimapSymbol = Sprited("Minimap Symbol", 'o', 5);
		minimapSymbol.layer = Scenes.MINIMAP_LAYER;
		miniHealthBar = EngineHost.Prefab("Mini Health Bar");
		var bar = miniHealthBar.AddComponent<MiniHealthBar>();
		GameObject fill = Make.Part("Fill", miniHealthBar);
		fill.AddComponent<SpriteRenderer>().sprite = Icon("health");
		bar.fill = fill.transform;

		AbilityPrefabs();
		// Only index 5 passes true, which gives it the no-attack action, web immunity, no corpse
		// and a Diet that cannot eat.
		for (int i = 0; i < yokai.Count; i++) yokai[i].prefab = YokaiPrefab(yokai[i], i == HITODAMA);
	}

	/// <summary>The strings of the language file, for the values the entries start with.</summary>
	public static Dictionary<string, string> Strings()
	{
		// Parses key=value lines, splitting at the first '='. For example, "a = b=c" gives key "a"
		// and value "b=c". Lines that start with '#', lack '=', or start with '=' are skipped, and
		// a later duplicate key overwrites an earlier one. Trim strips a trailing '\r', but the
		// '#' check runs before trimming.
		var strings = new Dictionary<string, string>();
		var file = (TextAsset)Resources.Load("Languages/" + LocalizationManager.ENGLISH);
		foreach (string line in file.text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (!line.StartsWith("#") && separator > 0) strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
		}
		return strings;
	}

	static GameObject YokaiPrefab(Yokai y, bool hitodama)
	{
		GameObject prefab = EngineHost.Prefab(y.name);
		GameObject puppet = Make.Part("Puppet", prefab);
		var sprite = puppet.AddComponent<SpriteRenderer>();
		sprite.sprite = Glyph(y.glyph);
		sprite.sortingOrder = 10;
		puppet.AddComponent<Animator>().runtimeAnimatorController = puppetController;

		var actor = prefab.AddComponent<Actor>();
		actor.puppet = puppet;
		var stats = prefab.AddComponent<Attributes>();
		stats.hp = new Stat(y.hp);
		stats.sp = new Stat(y.sp);
		stats.damage = y.damage;
		stats.toHit = y.toHit;
		stats.evasion = y.evasion;
		stats.armour = y.armour;
		stats.speed = y.speed;
		stats.strength = 3;
		stats.intelligence = 3;
		var status = prefab.AddComponent<Status>();
		// Besides the hitodama, only the species named exactly "Jorougumo" is immune.
		status.isImmuneToSpiderWeb = hitodama || y.name == "Jorougumo";
		prefab.AddComponent<FOV>();
		prefab.AddComponent<Visibility>();
		prefab.AddComponent<Energy>();
		if (y.brain == typeof(NekomataDemonBrain)) prefab.AddComponent<NekomataDemonCharacterProgression>();
		else prefab.AddComponent<CharacterProgression>();
		// Before the executor: ActionPool.Awake makes the powers, whose cooldowns are turn listeners
		// that TurnExecutor.Awake collects.
		var pool = prefab.AddComponent<ActionPool>();
		prefab.AddComponent<TurnExecutor>();
		// Slot 0 is the basic attack, and the species' abilities follow in their list order, so an
		// ability's slot number equals its pool index.
		var actions = new List<AnimatedAction> { (hitodama ? noAttackAction : attackAction).GetComponent<AnimatedAction>() };
		foreach (GameObject ability in y.abilities) actions.Add(ability.GetComponent<AnimatedAction>());
		pool.actions = actions.ToArray();
		prefab.AddComponent<Traversability>();
		prefab.AddComponent(y.brain);
		var regen = prefab.AddComponent<HpRegen>();
		// Setting both rates to 0 means resting restores no hp for this species.
		if (!y.restHeals) regen.basicRate = regen.statRelatedRate = 0;
		prefab.AddComponent<MpRegen>();
		prefab.AddComponent<Hunger>().hungerFactor = 1;
		prefab.AddComponent<Inventory>();
		var death = prefab.AddComponent<Death>();
		death.deathSoundLog = true;
		death.deathSfx = Clip("death");
		// A hitodama leaves no drop, and every other species drops a Corpse item.
		death.drop = hitodama ? null : Item("Corpse");
		prefab.AddComponent<ActiveEffects>();
		prefab.AddComponent<ActiveEffectsDrawer>();
		var healthBar = prefab.AddComponent<MiniHealthBarComponent>();
		healthBar.healthBarPrefab = miniHealthBar;
		healthBar.healthBarPosition = new Vector3(0, 0.5f, 0);
		GameObject markObject = Make.Part("State Mark", prefab);
		markObject.transform.localPosition = new Vector3(0, 0.6f, 0);
		var mark = markObject.AddComponent<SpriteRenderer>();
		mark.sortingOrder = 40;
		var indicator = prefab.AddComponent<StateIndicator>();
		indicator.mark = mark;
		indicator.noticed = Glyph('!');
		indicator.lost = Glyph('?');
		indicator.asleep = Glyph('z');
		var sounds = prefab.AddComponent<SoundGenerator>();
		sounds.clips = new[] { Clip("hit"), Clip("miss"), Clip("miss"), Clip("bump"), Clip("step"), Clip("door open"), Clip("door close") };
		if (hitodama)
		{
			var diet = prefab.AddComponent<Diet>();
			diet.cannotEat = true;
			diet.explanation = "A hitodama cannot eat.";
		}
		// Runs last, so a species' own setup can replace or adjust any part added above.
		if (y.setup != null) y.setup(prefab);
		return prefab;
	}

	/// <summary>The yokai registry: one entry per yokai, in index order. Persistent.</summary>
	public static void MakeYokaiIndex()
	{
		// For each yokai at position i, the string keys are "yokai.i.name", "yokai.i.description"
		// and so on. A key missing from the language file makes the dictionary lookup throw
		// KeyNotFoundException.
		var index = Make.Object<YokaiIndex>("YokaiIndex", null);
		index.minimapSymbol = minimapSymbol;
		var english = Strings();
		for (int i = 0; i < yokai.Count; i++)
		{
			Yokai y = yokai[i];
			var entry = Make.Object<YokaiEntry>(y.name, index.transform);
			string key = "yokai." + i + ".";
			entry.yokaiNameKey = key + "name";
			entry.descriptionKey = key + "description";
			entry.lore1Key = key + "lore1";
			entry.lore2Key = key + "lore2";
			entry.lore3Key = key + "lore3";
			entry.yokaiName = english[entry.yokaiNameKey];
			// The given name starts as the species name, and the legend starts as the first lore
			// text.
			entry.givenName = entry.yokaiName;
			entry.description = english[entry.descriptionKey];
			entry.lore1 = english[entry.lore1Key];
			entry.lore2 = english[entry.lore2Key];
			entry.lore3 = english[entry.lore3Key];
			entry.legend = entry.lore1;
			entry.icon = Icon(y.name);
			entry.art = Icon(y.name + " art");
			entry.controller = puppetController;
			entry.prefab = y.prefab;
			entry.playable = y.playable;
			entry.tier = y.tier;
			entry.countsAsKill = y.countsAsKill;
		}
	}
}
