// The dungeon's prefabs: tiles, doors, stairs, decor and ground effects, their registries, and the
// World object with its level generator and biomes.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	/// <summary>
	/// Registry of decor prefabs by name. Being a list, it keeps insertion order, which
	/// MakeDecorIndex writes out as the index order; a duplicate name would be kept twice, but Find
	/// returns only the first.
	/// </summary>
	static readonly List<KeyValuePair<string, GameObject>> decor = new List<KeyValuePair<string, GameObject>>();
	/// <summary>
	/// Registry of ground-effect prefabs. MakeEffectIndex copies it in order, so an effect's
	/// position here becomes its slot in the index array.
	/// </summary>
	static readonly List<KeyValuePair<string, GameObject>> effects = new List<KeyValuePair<string, GameObject>>();
	/// <summary>
	/// These stay null until BuildMap runs; MakeWorld reads all of them except the floor tile's
	/// public getter.
	/// </summary>
	static GameObject floorTile, wallTile, door, stairsUp, stairsDown;

	/// <summary>
	/// Scans the list from the start and returns the first entry whose key equals the name exactly.
	/// If no entry matches, it throws ArgumentException, so Decor and Effect only work once
	/// BuildMap has registered that name.
	/// </summary>
	static GameObject Find(List<KeyValuePair<string, GameObject>> list, string name)
	{
		foreach (var entry in list) if (entry.Key == name) return entry.Value;
		throw new ArgumentException("no prefab " + name);
	}

	public static GameObject Decor(string name) { return Find(decor, name); }
	public static GameObject FloorTile { get { return floorTile; } }
	public static GameObject Effect(string name) { return Find(effects, name); }

	/// <summary>
	/// The open flag sets walking, sight and shooting together, so each tile either blocks all
	/// three or none. A Minimap child on the minimap layer repeats the same glyph for the map view.
	/// </summary>
	static TileMetaInfo Tile(string name, char glyph, bool open, bool wall)
	{
		// Below 0, where the laid items begin (Level.AddItem orders them by their place in the pile).
		GameObject prefab = Sprited(name, glyph, -4);
		var tile = prefab.AddComponent<TileMetaInfo>();
		tile.traversable = open;
		tile.transparent = open;
		tile.canShootThrough = open;
		tile.wall = wall;
		GameObject mark = Make.Part("Minimap", prefab);
		mark.layer = Scenes.MINIMAP_LAYER;
		tile.minimapSymbol = mark.AddComponent<SpriteRenderer>();
		tile.minimapSymbol.sprite = Glyph(glyph);
		return tile;
	}

	/// <summary>
	/// The third argument is -2 here, against -4 for tiles and -1 for effects. Decor is registered
	/// under its name and can be fetched later with Decor(name).
	/// </summary>
	static void AddDecor(string name, char glyph, bool traversable, bool canShootThrough)
	{
		GameObject prefab = Sprited(name, glyph, -2);
		var d = prefab.AddComponent<Decor>();
		d.traversable = traversable;
		d.canShootThrough = canShootThrough;
		decor.Add(new KeyValuePair<string, GameObject>(name, prefab));
	}

	/// <summary>
	/// The effect is returned as its own type so that callers can set type-specific fields.
	/// spriteRenderer is read from the prefab, which relies on Sprited having put a SpriteRenderer
	/// there, as the stairs' sortingOrder lines also do.
	/// </summary>
	static T AddEffect<T>(string name, char glyph, EffectType type, bool harmful) where T : Effect
	{
		GameObject prefab = Sprited(name, glyph, -1);
		T effect = prefab.AddComponent<T>();
		effect.type = type;
		effect.harmful = harmful;
		effect.spriteRenderer = prefab.GetComponent<SpriteRenderer>();
		effects.Add(new KeyValuePair<string, GameObject>(name, prefab));
		return effect;
	}

	/// <summary>
	/// BuildMap has to run before MakeWorld and before BuildStatusEffects, since both fetch decor
	/// and effects by name, and a missing name throws.
	/// </summary>
	static void BuildMap()
	{
		floorTile = Tile("Floor", '.', true, false).gameObject;
		wallTile = Tile("Wall", '#', false, true).gameObject;
		// A door blocks movement, sight and shots but is not a wall. Its Door part gets one glyph
		// for closed and one for open.
		TileMetaInfo doorTile = Tile("Door", '+', false, false);
		var doorPart = doorTile.gameObject.AddComponent<Door>();
		doorPart.closedState = Glyph('+');
		doorPart.openedState = Glyph('\'');
		door = doorTile.gameObject;
		stairsUp = Tile("Stairs Up", '<', true, false).gameObject;
		stairsUp.AddComponent<Stairs>();
		stairsDown = Tile("Stairs Down", '>', true, false).gameObject;
		stairsDown.AddComponent<Stairs>();
		// Setting -3 lifts the stairs above the -4 that every other tile gets.
		stairsUp.GetComponent<SpriteRenderer>().sortingOrder = -3;
		stairsDown.GetComponent<SpriteRenderer>().sortingOrder = -3;

		// Decor, in registry order (the tutorial and blueprints name 3, 7, 11, 12).
		AddDecor("Deep Water", '~', false, true);
		AddDecor("Water", '~', false, true);
		AddDecor("Murky Water", '~', false, true);
		// The last two flags are traversable and canShootThrough. Rock, Statue and Pillar block
		// both, while water blocks walking but lets shots pass.
		AddDecor("Rock", '*', false, false);
		AddDecor("Dirt", ',', true, true);
		AddDecor("Bones", ';', true, true);
		AddDecor("Urn", 'u', false, true);
		AddDecor("Statue", 'i', false, false);
		AddDecor("Lantern", 'l', false, true);
		AddDecor("Walled Yokai", 'z', true, true);
		AddDecor("Barrel", 'b', false, true);
		AddDecor("Torii", 'n', true, true);
		AddDecor("Pillar", '|', false, false);
		AddDecor("Umbrella", 'k', false, true);

		// Ground effects, in registry order (the tutorial names 6, 8, 13 and 14).
		AddEffect<BriefCloud>("Fire Breath", '*', EffectType.ATMOSPHERIC, false).lifespan = 0.3f;
		// The Fire Breath line above is the only one that sets lifespan, at 0.3.
		AddEffect<BriefCloud>("Fire Cloud", '^', EffectType.ATMOSPHERIC, false);
		// Hole, Filled Hole, Grass, Shrub, the two webs and the hook are kept in locals because
		// later lines wire them to other prefabs.
		var hole = AddEffect<Hole>("Hole", 'o', EffectType.IN_GROUND, false);
		var filledHole = AddEffect<Effect>("Filled Hole", ',', EffectType.IN_GROUND, false);
		AddEffect<SlimyPool>("Slimy Pool", ':', EffectType.GROUND, true);
		AddEffect<MiniAobouzu>("Mini Aobouzu", 'a', EffectType.GROUND, true).duration = 5;
		AddEffect<Ice>("Ice", '=', EffectType.GROUND, false);
		AddEffect<KodamaTree>("Tree", '&', EffectType.VEGETATION, false).treeSkins = new[] { Glyph('&') };
		var grass = AddEffect<KodamaGrass>("Grass", '"', EffectType.VEGETATION, false);
		var shrub = AddEffect<KodamaShrub>("Shrub", '$', EffectType.VEGETATION, true);
		shrub.sfx = Clip("thorns");
		var enchantedWeb = AddEffect<EnchantedSpiderWeb>("Enchanted Web", 'X', EffectType.ATMOSPHERIC, true);
		enchantedWeb.stuckFor = 2;
		// WebBeingEnchanted points to the enchanted web prefab, so the enchanted web must be made
		// first, as it is on the line above.
		var webBeingEnchanted = AddEffect<WebBeingEnchanted>("Web Being Enchanted", 'X', EffectType.ATMOSPHERIC, false);
		webBeingEnchanted.duration = 1;
		webBeingEnchanted.enchantedSpiderWeb = enchantedWeb.gameObject;
		AddEffect<SmokeCloud>("Smoke Cloud", '`', EffectType.ATMOSPHERIC, false);
		var web = AddEffect<SpiderWeb>("Spider Web", '%', EffectType.ATMOSPHERIC, true);
		web.stuckFor = 2;
		var hook = AddEffect<ScriptHook>("Script Hook", ' ', EffectType.SCRIPT_HOOK, false);
		// AddEffect has already cached the prefab's renderer, and this clears it again, so the
		// hook has no renderer reference.
		hook.spriteRenderer = null;
		AddEffect<Ice>("Snow Patch", ';', EffectType.GROUND, false);

		// This can be done at once, because both prefabs exist by now.
		hole.filledHole = filledHole.gameObject;
		// StatusEffect throws for a name that is not yet registered, so lookups of status effects,
		// items and yokai are queued in links instead of being run here.
		links.Add(() => {
			web.immobilizedEffect = StatusEffect("Immobilized");
			enchantedWeb.immobilizedEffect = StatusEffect("Immobilized");
			enchantedWeb.poisonEffect = StatusEffect("Poisoned");
			enchantedWeb.charmedEffect = StatusEffect("Charmed");
			hole.graveDiggerEffect = StatusEffect("Buffed");
			hole.corpses = new[] { Item("Corpse"), Item("Pile of Bones") };
		});
		links.Add(() => {
			hole.mouryou = Of("Mouryou").prefab;
			grass.kodamaPrefab = Of("Kodama").prefab;
			shrub.kodamaPrefab = Of("Kodama").prefab;
		});
	}

	/// <summary>
	/// Makes a root DecorIndex with one DecorEntry child per registered decor. Each child is named
	/// by its key and created in registry order.
	/// </summary>
	public static void MakeDecorIndex()
	{
		var index = Make.Object<DecorIndex>("DecorIndex", null);
		foreach (var entry in decor) Make.Object<DecorEntry>(entry.Key, index.transform).prefab = entry.Value;
	}

	/// <summary>
	/// Builds an array of the same length as the registry, where index.effects[i] is the i-th
	/// registered effect.
	/// </summary>
	public static void MakeEffectIndex()
	{
		var index = Make.Object<EffectIndex>("EffectIndex", null);
		index.effects = new GameObject[effects.Count];
		for (int i = 0; i < effects.Count; i++) index.effects[i] = effects[i].Value;
	}

	/// <summary>The World object: the world, its level generator and three biomes.</summary>
	public static World MakeWorld()
	{
		// Needs BuildMap and the yokai list filled first, since it reads the stairs and tile
		// fields and yokai[HITODAMA] and yokai[BOSS].
		GameObject go = Make.Object("World", null);
		var generator = go.AddComponent<LevelGenerator>();
		generator.stairsUp = stairsUp;
		generator.stairsDown = stairsDown;
		// All three biomes share the same floor, wall and door prefabs.
		foreach (string biomeName in new[] { "Caves", "Halls", "Depths" })
		{
			var biome = Make.Object<Biome>(biomeName, go.transform);
			biome.floorTiles = new[] { floorTile };
			biome.wallTiles = new[] { wallTile };
			biome.door = door;
		}
		var world = go.AddComponent<World>();
		world.depth = 10;
		world.stairsPerLevel = 2;
		// Both are positions in the yokai list: HITODAMA is 5, which is "Hitodama", and BOSS is 0,
		// which is "Oni".
		world.exp = yokai[HITODAMA].prefab;
		world.boss = yokai[BOSS].prefab;
		world.poolChance = 0.2f;
		world.water = new[] { Decor("Deep Water"), Decor("Water"), Decor("Murky Water") };
		world.minPoolWidth = 2;
		world.maxPoolWidth = 4;
		world.minPoolHeight = 2;
		world.maxPoolHeight = 3;
		world.poolHoleChance = 0.2f;
		world.tree = Effect("Tree");
		world.minGrassCount = 3;
		world.grass = Effect("Grass");
		world.dirt = Decor("Dirt");
		world.spiderWeb = Effect("Spider Web");
		world.spiderWebSpawnChance = 0.2f;
		world.maxFoodItemsPerFloor = 3;
		world.heartPowder = Item("Heart Powder");
		world.otherDecor = new[] { Decor("Bones"), Decor("Urn"), Decor("Barrel") };
		world.scroll = Item("Scroll");
		world.scrollLevels = new[] { 3, 5, 7 };
		world.ice = Effect("Ice");
		world.iceChance = 0.7f;
		// The same blueprint name is both prohibited and set as the summon blueprint.
		world.prohibitedBlueprintNames = new List<string> { "summoning_room" };
		world.summonBlueprintName = "summoning_room";
		world.testedBlueprints = new string[0];
		return world;
	}
}
