/*
 * Builds each playable floor on top of the room layout from LevelGenerator, then dresses it with
 * blueprints, stairs, pools, decor, doors, webs, items, monsters and an exp actor. MakeLevel
 * drives the sequence, and the order matters because later steps read what earlier ones registered
 * in the Level (stairs, decor, effects, doors) to avoid overlaps and keep portals reachable. All
 * randomness comes from the global UnityEngine.Random, seeded from a snapshot or the tick count so
 * that a saved floor can be rebuilt from its seed and blueprint names. Blueprints are parsed once
 * in Awake, and usedBlueprints grows across floors so random picks are not repeated.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class World : MonoBehaviour {



	/// <summary>
	/// Set by MakeLevel and read by PlaceItems for scroll and heart powder rules; MakeTutorialLevel
	/// leaves it unchanged.
	/// </summary>
	public int currentLevelIndex;
	/// <summary>
	/// Index depth - 1 is the last floor: it gets no down stairs outside endless mode, and in hunt
	/// mode it gets the summon blueprint.
	/// </summary>
	public int depth = 10;
	/// <summary>
	/// Number of up stairs and of down stairs per floor; MakeLevel sizes its shared room slot array
	/// to twice this.
	/// </summary>
	public int stairsPerLevel = 2;
	public GameObject exp;
	public GameObject boss;
	public GameObject prize;

	/// <summary>
	/// Per-cell chance, compared against Random.value, that PlacePools tries to put a pool in the
	/// cell.
	/// </summary>
	public float poolChance;
	/// <summary>
	/// Pool tiles draw with Range(1, Length), so only entries from index 1 on are placed.
	/// </summary>
	public GameObject[] water;
	/// <summary>
	/// Pool sizes are also clamped to the cell size minus 2, so a pool keeps a one-tile border
	/// inside its cell.
	/// </summary>
	public int minPoolWidth;
	public int maxPoolWidth;
	public int minPoolHeight;
	public int maxPoolHeight;
	/// <summary>
	/// Chance that a tile in a pool's first or last column becomes a tree instead of water or ice.
	/// </summary>
	public float poolHoleChance;
	public GameObject tree;
	public int minGrassCount;
	public GameObject grass;

	public GameObject dirt;
	public GameObject spiderWeb;
	public float spiderWebSpawnChance;
	/// <summary>
	/// Caps random food in PlaceItems, which then tops food up to this count.
	/// </summary>
	public int maxFoodItemsPerFloor;

	public GameObject heartPowder;
	public GameObject[] otherDecor;
	public GameObject scroll;
	/// <summary>
	/// Floor indices that get a hunt scroll; the position in this array decides which scroll is
	/// placed.
	/// </summary>
	public int[] scrollLevels;

	public GameObject ice;
	public float iceChance;

	[HideInInspector]
	public LevelGenerator levelGenerator;
	public Biome[] biomes;

	/// <summary>
	/// Never chosen during random blueprint selection.
	/// </summary>
	public List<string> prohibitedBlueprintNames;
	public string summonBlueprintName;

	/// <summary>
	/// When nonzero, used only for the first fresh floor built after Awake.
	/// </summary>
	public int specifiedSeed;
	public int lastUsedSeed;

	/// <summary>
	/// When non-empty, replaces random blueprint choice with these names in order; unknown names
	/// are skipped and none are added to usedBlueprints.
	/// </summary>
	public string[] testedBlueprints;

	/// <summary>
	/// Accumulates names across floors so random selection excludes blueprints already used in
	/// earlier floors.
	/// </summary>
	[HideInInspector]
	public List<string> usedBlueprints;

	bool first;
	List<RoomBlueprint> blueprints;

	/// <summary>
	/// Effect index of the ice prefab, set by PlacePools; PlaceOtherDecor and FreeSpace read it, so
	/// PlacePools has to run first.
	/// </summary>
	int iceIndex;
	/// <summary>
	/// Every asset under Resources/Blueprints is cast to TextAsset and parsed, so a non-text asset
	/// there fails here.
	/// </summary>
	void Awake() {
		levelGenerator = GetComponent<LevelGenerator>();
		this.biomes = GetComponentsInChildren<Biome>();

		first = true;
		blueprints = new List<RoomBlueprint>();
		usedBlueprints = new List<string>();

		UnityEngine.Object[] objects = Resources.LoadAll("Blueprints");
		foreach (var o in objects)
		    blueprints.Add(RoomBlueprint.Load(((TextAsset) o).text));
	}

	/// <summary>
	/// Reseeds with a fixed value so the layout and pools come out the same every time, then
	/// reseeds with 0 before the decor. It places no stairs, items or monsters, passes no
	/// blueprints, and puts pools in every room.
	/// </summary>
	public void MakeTutorialLevel(Game game, GameMode gameMode, int index, Level.Snapshot snapshot) {
		int biomeCode = 0;

		UnityEngine.Random.InitState (-2116713906);
		List<int> room2blueprint = new List<int>();
		Level l = levelGenerator.MakeLevel(index, this.biomes[biomeCode], null, room2blueprint);
		PlacePools(l, l.rooms, true);

		List<TileCell> cells = ComplexCells(l);
		UnityEngine.Random.InitState(0);

		PlaceDirt(l, cells);
		PlaceOtherDecor(l, cells);
		game.level = l;
		PlaceDoors(l, this.biomes[biomeCode].door);
	}

	public void MakeLevel(Game game, GameMode gameMode, int index, Level.Snapshot snapshot) {
		this.currentLevelIndex = index;
		int biomeCode = 0;
		// Floors 0 to 2 use biome 0, 3 to 5 use biome 1, and 6 and up use biome 2; for example
		// index 4 gives biome 1.
		if (index > 2)
			biomeCode = index <= 5 ? 1 : 2;

		int seed = 0;
		bool new_level = true;
		List<string> preblueprints = null;
		// A snapshot supplies the seed and blueprint names; new_level false later skips webs,
		// items, monsters and exp, and tells PlacePools and each Fill that the floor is being
		// rebuilt.
		if (snapshot != null) {
			seed = snapshot.levelSeed;
			new_level = false;
			preblueprints = snapshot.blueprintsNames;
		}

		// Zero means no seed, so a fresh one comes from the tick count; a snapshot holding seed 0
		// also gets a fresh seed.
		seed = seed == 0 ? Environment.TickCount : seed;
		// first stays true until the specified seed is used, so a floor restored from a snapshot
		// does not use it up.
		if (first && specifiedSeed != 0 && snapshot == null) {
			first = false;
			seed = specifiedSeed;
		}

		lastUsedSeed = seed;

		UnityEngine.Random.InitState(seed);
		// This state is restored after selection, so the layout starts from the same random state
		// whether zero, one or two blueprints were drawn.
		UnityEngine.Random.State state = UnityEngine.Random.state;

		List<RoomBlueprint> chosenBlueprints = new List<RoomBlueprint>();
		if (preblueprints == null) {
			preblueprints = new List<string>();
			List<RoomBlueprint> bps = new List<RoomBlueprint>();
			foreach (RoomBlueprint bp in this.blueprints) {
				if (!prohibitedBlueprintNames.Contains(bp.name) && 
					!usedBlueprints.Contains(bp.name) && 
					bp.minLevel <= index)
					bps.Add(bp);
			}

			if (testedBlueprints.Length > 0) {
				foreach (string bpName in testedBlueprints) {
					foreach (RoomBlueprint bp in this.blueprints) {
						if (bp.name.Equals(bpName)) {
							chosenBlueprints.Add(bp);
							preblueprints.Add(bpName);
							break;
						}
					}
				}

			} else {

				// Randomly decide to include either 0, 1 or 2 blueprints.
				int bpsCount = Mathf.Min(UnityEngine.Random.Range(1, 3), bps.Count);
				// Draws without replacement by removing each pick from bps; capping with bps.Count
				// gives zero picks when none are eligible.
				for (int i = 0; i < bpsCount; i++) {
					RoomBlueprint bp = bps[UnityEngine.Random.Range(0, bps.Count)];
					bps.Remove(bp);
					chosenBlueprints.Add(bp);
					preblueprints.Add (bp.name);
					usedBlueprints.Add (bp.name);
				}

				// Final level in the hunt never has a blueprint, so instead we'll add the summoning room
				if (gameMode.mode == GameMode.HUNT && index == depth - 1) {
					foreach (RoomBlueprint bp in this.blueprints) {
						if (bp.name.Equals(summonBlueprintName)) {
							chosenBlueprints.Add(bp);
							preblueprints.Add(bp.name);
							usedBlueprints.Add(bp.name);
							break;
						}
					}
				}
			}
		} else {
			// Rebuild path: names that no longer match a loaded blueprint are dropped, so
			// chosenBlueprints can be shorter than preblueprints.
			foreach (string s in preblueprints) {
				foreach (RoomBlueprint bp in this.blueprints) {
					if (s == bp.name) {
						chosenBlueprints.Add(bp);
						break;
					}
				}
			}
		}

		UnityEngine.Random.state = state;

		List<int> room2blueprintMap = new List<int>();
		// room2blueprintMap starts empty; the loop below treats entry i as the cell id of the room
		// that chosenBlueprints[i] fills.
		Level l = levelGenerator.MakeLevel(index, this.biomes[biomeCode], chosenBlueprints, room2blueprintMap);
		l.levelSeed = seed;
		l.blueprintsNames = preblueprints;

		// Holds room indices that have stairs, with -1 as a free slot; both PlaceStairs calls
		// share it so up and down stairs never share a room.
		int[] roomsWithStairs = new int[this.stairsPerLevel * 2];
		for (int i = 0; i < roomsWithStairs.Length; i++)
			roomsWithStairs[i] = -1;

		// Floor 0 has no up stairs; endless mode always adds down stairs and the tutorial never
		// does.
		int upStairs = index == 0 ? 0 : this.stairsPerLevel;
		int downStairs = index == depth - 1 ? 0 : this.stairsPerLevel;
		if (gameMode.mode == GameMode.ENDLESS)
			downStairs = this.stairsPerLevel;
		else if (gameMode.mode == GameMode.TUTORIAL)
			downStairs = 0;

		PlaceStairs(l, -1, index - 1, this.levelGenerator.stairsUp, upStairs, roomsWithStairs);
		PlaceStairs(l, +1, index + 1, this.levelGenerator.stairsDown, downStairs, roomsWithStairs);
		// Pools avoid rooms with stairs, so water or ice is never placed over a staircase room.
		PlacePools(l, StairlessCells(l, roomsWithStairs), new_level);

		// Taken after the pools so the decor steps can see the ice and water already placed.
		List<TileCell> cells = ComplexCells(l);

		PlaceDirt(l, cells);
		PlaceOtherDecor(l, cells);
		game.level = l;
		PlaceDoors(l, this.biomes[biomeCode].door);

		// Every Fill starts from this one saved state, so one blueprint's random use does not
		// shift another's.
		state = UnityEngine.Random.state;
		
		for (int i = 0; i < room2blueprintMap.Count; i++) {
			foreach (TileCell tileCell in l.rooms) {
				if (tileCell.cell.id == room2blueprintMap[i]) {
					UnityEngine.Random.state = state;
					chosenBlueprints[i].Fill(game, l, tileCell.cell, new_level, index);
					break;
				}
			}
		}

		if (new_level) {
			PlaceSpiderWeb(l, cells);
			PlaceItems(l, gameMode);
			Cell startingRoom = null;
			if (index == 0) {
				foreach (TileCell tileCell in l.rooms) {
					if (!tileCell.cell.isBlueprint) {
						startingRoom = tileCell.cell;
						break;
					}
				}
			}
			
			List<Vector3> monsterPositions = PlaceMonsters(game, l, index, startingRoom);

			// Looks for the first regular room with a spot, within 10 tries, that holds no monster
			// and is a portal or has a path to one of the room's portals. If none is found,
			// targetPos keeps the last tried spot, or zero.
			Vector3 targetPos = Vector3.zero;
			foreach (TileCell tileCell in l.rooms) {
				if (tileCell.cell.isBlueprint)
					continue;

				// select a position at most 10 times
				int tries = 0;
				bool found = false;
				while (!found) {
					if ((++tries) > 10)
						break;

					targetPos = InRoomPosition(l, tileCell.cell);
					if (monsterPositions.Contains(targetPos))
						continue;

					foreach (Vector3 portal in tileCell.portals) {
						if (targetPos == portal) {
							found = true;
							break;
						}

						Vector3[] path = PathFinder.FindPath(l, null, targetPos, portal);
						if (path.Length > 0) {
							found = true;
							break;
						}
					}
				}
				if (found)
					break;
			}
			PlaceExp(game, l, targetPos);
		}
	}

	/// <summary>
	/// Picks random regular rooms until count stairs are placed, throwing after 100 attempts; each
	/// used room index goes into the first free slot of roomsWithStairs.
	/// </summary>
	void PlaceStairs (Level level, int direction, int destination, GameObject prefab, int count, int[] roomsWithStairs) {
		int placedStairs = 0;
		int attempts = 0;
		int MAXITER = 101;
		while (placedStairs < count) {
			if ((++attempts) >= MAXITER)
				throw new InvalidOperationException("Failed to place stairs. Room count: " + level.rooms.Count);
			
			int rand = UnityEngine.Random.Range (0, level.rooms.Count);
			if (level.rooms [rand].cell.isBlueprint)
				continue;

			// Scans up to the first free slot, recording its index and setting rand to -1 if the
			// room already has stairs.
			int index = 0;
			for (int i = 0; i < roomsWithStairs.Length; i++) {
				if (roomsWithStairs[i] == -1) {
					index = i;
					break;
				}

				if (rand == roomsWithStairs[i])
					rand = -1;
			}
			if (rand < 0)
				continue;

			Cell cell = level.rooms[rand].cell;

			TileMetaInfo tileMetaInfo = Instantiate (
				                                     prefab, 
				                                     new Vector3 (cell.centerX, cell.centerY, 0), 
				                                     Quaternion.identity).GetComponent<TileMetaInfo>();

			tileMetaInfo.transform.SetParent(level.masterTransform);
			tileMetaInfo.cellId = cell.id;

			Stairs stairs = tileMetaInfo.GetComponent<Stairs>();
			stairs.tileMetaInfo = tileMetaInfo;
			stairs.direction = direction;
			stairs.destination = destination;

			// This links each stair to its matching stair on the destination floor. Stairs heading
			// toward a higher index share their index. Stairs heading back are offset by count,
			// because the destination floor lists its own outgoing stairs first. When the
			// destination is floor 0, that floor has no stairs back, so there is no offset.
			// For example, with count 2 and destination 3, stair 1 maps to 3. With destination 0
			// it maps to 1.
			stairs.destinationStairs =  direction > 0 ? 
				placedStairs : 
				placedStairs + count - (destination == 0 ? count : 0);

			// Registers the stair in the level, which fills stairsByTile used by later placement
			// checks.
			level.AddLift(stairs, new Vector3(cell.centerX, cell.centerY, 0));

			placedStairs++;

			roomsWithStairs[index] = rand;
		}
	}

	/// <summary>
	/// Each cell has a 50% chance of one dirt tile at a random spot, skipped if decor or an effect
	/// is already there.
	/// </summary>
	void PlaceDirt (Level level, List<TileCell> cells) {
		foreach (TileCell tileCell in cells) {
			if (UnityEngine.Random.value > 0.5f)
				continue;

			Vector3 pos = InRoomPosition(level, tileCell.cell);
			if (!level.decorByTile.ContainsKey(pos) && level.EffectsAt(pos) == null) {
				Decor decor = DecorIndex.MakeDecor(dirt, pos);
				level.AddDecor(decor);
			}
		}
	}

	/// <summary>
	/// Each cell has a 25% chance of decor. For each otherDecor slot it makes up to 10 placement
	/// tries, then stops with 75% chance, so most chosen cells get a single decor.
	/// </summary>
	void PlaceOtherDecor (Level level, List<TileCell> cells) {
		foreach (TileCell tileCell in cells) {
			if (UnityEngine.Random.value > 0.25f)
				continue;

			for (int i = 0; i < this.otherDecor.Length; i++) {
				for (int t = 0; t < 10; t++) {
					Vector3 pos = InRoomPosition(level, tileCell.cell);
					
					// Never place decors in front of a cell's portal, so the actor won't get
					// stuck just because it decided to get out of that cell
					bool inCellPortal = false;
					foreach (TileCell otherTile in cells) {
						if (otherTile.portals.Contains(pos)) {
							inCellPortal = true;
							break;
						}
					}
					if (inCellPortal) continue;
					foreach (TileCell otherTile in level.hallways) {
						if (otherTile.portals.Contains(pos)) {
							inCellPortal = true;
							break;
						}
					}
					if (inCellPortal) continue;

					bool inCellStair = false;
					foreach (Stairs stairs in level.stairsList) {
						// Skips any spot within one unit of a stair.
						if (Vector3.Distance(stairs.transform.position, pos) <= 1) {
							inCellStair = true;
							break;
						}
					}
					if (inCellStair) continue;

					EffectPile pile = level.EffectsAt(pos);
					if (pile != null) {
						// Decor is never placed on ice.
						if (pile.Contains(this.iceIndex)) {
							continue;
						}
					}
					if (!level.decorByTile.ContainsKey(pos)) {
						Decor decor = DecorIndex.MakeDecor(this.otherDecor[UnityEngine.Random.Range(0, this.otherDecor.Length)], pos);
						if (UnityEngine.Random.value > 0.5f)
							decor.transform.localScale = new Vector3(-1, 1, 1);
						level.AddDecor(decor);
						
						// Make sure we can still reach every portal on this room
						bool ok = true;
						// Static flag shared with the path finder; it is reset right after the
						// check so later path searches do not treat ice as blocking.
						SquareGrid.treatIceAsWalls = true;
						foreach (Vector3 portal in tileCell.portals) {
							foreach (Vector3 anotherPortal in tileCell.portals) {
								if (portal == anotherPortal)
									continue;

								Vector3[] path = PathFinder.FindPath(level, null, portal, anotherPortal);
								if (path.Length == 0) {
									ok = false;
									break;
								}
							}
							if (!ok)
								break;
						}
						SquareGrid.treatIceAsWalls = false;
						
						// A decor that cuts a path between two of the room's portals is removed
						// and destroyed, and the next try begins.
						if (ok)
							break;
						else {
							level.RemoveDecor(decor);
							GameObject.Destroy(decor.gameObject);
						}
					}
				}

				if (UnityEngine.Random.value > 0.25f)
					break;
			}
		}
	}

	/// <summary>
	/// Each cell, with chance spiderWebSpawnChance, gets a web in one of its four corner tiles,
	/// initialised with 1 to 3. It may then spread more webs over space found from that corner,
	/// each initialised with 2 to 4, stopping with 50% chance after each.
	/// </summary>
	void PlaceSpiderWeb (Level level, List<TileCell> cells) {
		foreach (TileCell tileCell in cells) {

			if (UnityEngine.Random.value >= this.spiderWebSpawnChance)
				continue;

			Vector3 corner = new Vector3(
				UnityEngine.Random.value > 0.5f ? tileCell.cell.left : tileCell.cell.right - 1,
				UnityEngine.Random.value > 0.5f ? tileCell.cell.bottom : tileCell.cell.top - 1,
				0);

			if (!level.decorByTile.ContainsKey(corner) && level.EffectsAt(corner) == null
			    && !level.stairsByTile.ContainsKey(corner) && !level.doorsByTile.ContainsKey(corner)) {

				SpiderWeb spiderWeb = EffectIndex.MakeEffect(this.spiderWeb, corner).GetComponent<SpiderWeb>();
				spiderWeb.Init(UnityEngine.Random.Range(1, 4), level);
				level.AddEffect(spiderWeb);

				if (this.spiderWebSpawnChance < UnityEngine.Random.value) {
					List<Vector3> positions = PathFinder.FindSpace(level, corner, new CheckLocation((Vector3 location) =>
					{
						return !level.decorByTile.ContainsKey(location) && level.EffectsAt(location) == null
						&& !level.stairsByTile.ContainsKey(location) && !level.doorsByTile.ContainsKey(location);
					}));

					foreach (Vector3 pos in positions) {
						spiderWeb = EffectIndex.MakeEffect(this.spiderWeb, pos).GetComponent<SpiderWeb>();
						spiderWeb.Init(UnityEngine.Random.Range(2, 5), level);
						level.AddEffect(spiderWeb);

						if (UnityEngine.Random.value > 0.5f)
							break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Non-blueprint rooms plus hallways wider or taller than one tile.
	/// </summary>
	List<TileCell> ComplexCells (Level level) {
		List<TileCell> cells = new List<TileCell>();
		foreach (TileCell tileCell in level.rooms)
			if (!tileCell.cell.isBlueprint)
				cells.Add(tileCell);

		foreach (TileCell tileCell in level.hallways) {
			if (tileCell.cell.width > 1 || tileCell.cell.height > 1)
				cells.Add (tileCell);
		}

		return cells;
	}

	/// <summary>
	/// Unlike ComplexCells, this includes every hallway regardless of size.
	/// </summary>
	List<TileCell> StairlessCells (Level level, int[] roomsWithStairs) {
		List<TileCell> cells = new List<TileCell> ();
		for (int i = 0; i < level.rooms.Count; i++) {
			if (level.rooms[i].cell.isBlueprint)
				continue;

			bool hasStairs = false;
			for (int h = 0; h < roomsWithStairs.Length; h++) {
				if (i == roomsWithStairs[h]) {
					hasStairs = true;
					break;
				}
			}
			if (!hasStairs)
				cells.Add (level.rooms [i]);
		}
		cells.AddRange(level.hallways);
		return cells;
	}

	/// <summary>
	/// For each chosen cell it fills a rectangle with water or ice, sometimes puts trees on its
	/// side columns, then scatters grass on free tiles.
	/// </summary>
	void PlacePools (Level level, List<TileCell> cells, bool newLevel) {
		this.iceIndex = EffectIndex.GetIndex(this.ice);

		foreach (TileCell tileCell in cells) {
			if (UnityEngine.Random.value > this.poolChance)
				continue;

			Cell cell = tileCell.cell;

			// Example: cell width 8 and maxPoolWidth 5 give min(5, 6) = 5; with minPoolWidth 3 the
			// width is 3 to 5, and for width 5 the offset Range(1, 3) is 1 or 2, so the last pool
			// tile is at most left + 6.
			int cellPoolWidth = Mathf.Min(this.maxPoolWidth, cell.width - 2);
			int cellPoolHeight = Mathf.Min(this.maxPoolHeight, cell.height - 2);

			if (cellPoolWidth < this.minPoolWidth || cellPoolHeight < this.minPoolHeight)
				continue;

			cellPoolWidth = UnityEngine.Random.Range(this.minPoolWidth, cellPoolWidth + 1);
			cellPoolHeight = UnityEngine.Random.Range(this.minPoolHeight, cellPoolHeight + 1);

			int startX = cell.left + UnityEngine.Random.Range(1, cell.width - cellPoolWidth);
			int startY = cell.bottom + UnityEngine.Random.Range(1, cell.height - cellPoolHeight);

			bool isIce = this.iceChance < UnityEngine.Random.value;

			for (int y = startY, yEnd = startY + cellPoolHeight; y < yEnd; y++) {

				// The water variant is chosen once per row, so each row is uniform.
				int waterType = UnityEngine.Random.Range(1, this.water.Length);

				for (int x = startX, xEnd = startX + cellPoolWidth; x < xEnd; x++) {
				
					if (x == startX || x == xEnd - 1) {
						if (UnityEngine.Random.value < this.poolHoleChance) {
							KodamaTree t = (KodamaTree) EffectIndex.MakeEffect(this.tree, new Vector3(x, y, 0));
							t.Init(null, level);
							t.generated = true;
							level.AddEffect(t);
							continue;
						}
					}

					if (isIce) {
						Ice iceEffect = (Ice) EffectIndex.MakeEffect(this.ice, new Vector3(x, y));
						iceEffect.Init(null, level);
						iceEffect.generated = true;
						level.AddEffect(iceEffect);
					} else {

						Decor decor = DecorIndex.MakeDecor(this.water[waterType], new Vector3(x, y));
						level.AddDecor(decor);
					}
				}
			}

			// Grass count is at most half the pool area and at most the free tiles; for a 3x4 pool
			// gcount is 6, giving 3 to 5 grass tiles at distinct positions.
			int gcount = (cellPoolWidth * cellPoolHeight) / 2;
			List<Vector3> freeSpace = FreeSpace(level, cell);
			int grassCount = Mathf.Min(freeSpace.Count, UnityEngine.Random.Range(3, gcount));

			List<Vector3> usedPositions = new List<Vector3>();
			while (grassCount > 0) {

				Vector3 pos = freeSpace[UnityEngine.Random.Range(0, freeSpace.Count)];
				if (usedPositions.Contains(pos))
					continue;
				usedPositions.Add(pos);
				KodamaGrass grass = (KodamaGrass)EffectIndex.MakeEffect(this.grass, pos);
				grass.Init(null, new Dice(1, 1), level);
				grass.generated = true;
				level.AddEffect(grass);
				grassCount--;
			}
		}
	}

	/// <summary>
	/// Traversable tiles of the cell with no stairs and no ice on them.
	/// </summary>
	List<Vector3> FreeSpace (Level level, Cell cell) {
		List<Vector3> positions = new List<Vector3> ();
		for (int y = cell.bottom; y < cell.top; y++) {

			for (int x = cell.left; x < cell.right; x++) {

				Vector3 pos = new Vector3(x, y, 0);
				EffectPile pile;
				if (!level.stairsByTile.ContainsKey(pos) && level.mapLayer[y, x].traversable) {
					pile = level.EffectsAt(pos);
					if (pile == null || !pile.Contains(this.iceIndex))
						positions.Add(pos);
				}

			}
		}
		return positions;
	}

	/// <summary>
	/// Each regular room rolls for items: the chance starts at 0.9 for rooms with one portal or 0.2
	/// otherwise and halves after each roll that passes (0.9, 0.45, 0.225). Food is capped per
	/// floor, and each amulet is placed once per run via ItemIndex's placedAmulets, after which a
	/// replacement item is used.
	/// </summary>
	void PlaceItems (Level level, GameMode gameMode) {

		int foodItemCount = 0;
		int heartPowderCode = ItemIndex.GetItemCode(this.heartPowder);
		bool heartPowderFound = false;

		// rooms
		foreach (TileCell tileCell in level.rooms) {
			if (tileCell.cell.isBlueprint)
				continue;

			// tiny rooms only have one direction to enter, so let's have a higher chance
			// of placing some items if that's the case.
			float itemChance = tileCell.portals.Count == 1 ? 0.9f : 0.2f;
			while (UnityEngine.Random.value <= itemChance) {
				itemChance /= 2;
				Vector3 pos = InRoomPosition(level, tileCell.cell);
				// Zero means the room had no free tile; the halved chance still applies on the
				// next roll.
				if (pos == Vector3.zero)
					continue;

				Item item = ItemIndex.ProcureRandomItem(pos);

				if (item.GetComponent<Edible>() != null) {
					if (foodItemCount >= this.maxFoodItemsPerFloor) {
						GameObject.Destroy(item.gameObject);
						continue;
					}
					foodItemCount++;
				}

				if (item.GetComponent<Equippable>() != null) {
					// each amulet can only be placed once
					if (ItemIndex.instance.placedAmulets.Contains(item.itemIndex)) {
						GameObject.Destroy(item.gameObject);
						item = ItemIndex.MakeItem(ItemIndex.instance.amuletReplacement, pos);
					} else {
						ItemIndex.instance.placedAmulets.Add(item.itemIndex);
					}
				}

				if (item.itemIndex == heartPowderCode)
					heartPowderFound = true;

				level.AddItem (item);
			}
		}

		// The first scroll floor gets scroll 0 or 1 at random, the second gets the other one (1
		// minus the first), and the third always gets scroll 2. For example, if the first picks 1,
		// the second gets 0.
		if (gameMode.mode == GameMode.HUNT) {
			for (int i = 0; i < this.scrollLevels.Length; i++) {
				if (this.currentLevelIndex == scrollLevels[i]) {
					int scrollIndex = 0;
					if (i == 0) {
						scrollIndex = UnityEngine.Random.Range(0, 2);
					} else if (i == 2) {
						scrollIndex = 2;
					} else {
						scrollIndex = 1- gameMode.placedScrolls[0];
					}

					gameMode.placedScrolls[i] = scrollIndex;

					Vector3 pos = Vector3.zero;
					// The loop does not stop at the first room, so the scroll goes at the
					// reachable spot found in the last regular room.
					foreach (TileCell tileCell in level.rooms) {
						if (tileCell.cell.isBlueprint)
							continue;

						bool found = false;
						while (!found) {
							pos = InRoomPosition(level, tileCell.cell);

							foreach (Vector3 portal in tileCell.portals) {
								if (pos == portal) {
									found = true;
									break;
								}

								Vector3[] path = PathFinder.FindPath(level, null, pos, portal);
								if (path.Length > 0) {
									found = true;
									break;
								}
							}
						}
					}

					Item scroll = ItemIndex.MakeItem(this.scroll, pos);
					scroll.title = "Scroll #" + (scrollIndex + 1);

					// Lore text follows scrollIndex, while the title is numbered from 1.
					string description = YokaiIndex.yokai[gameMode.yokaiIndex].lore1;
					if (scrollIndex == 1)
						description = YokaiIndex.yokai[gameMode.yokaiIndex].lore2;
					else if (scrollIndex == 2)
						description = YokaiIndex.yokai[gameMode.yokaiIndex].lore3;

					scroll.description = description;

					level.AddItem(scroll);
					break;
				}
			}
		}


		// ensure heart powder.
		// This should only happen in level 0.
		if (currentLevelIndex == 0 && !heartPowderFound) {
			foreach (TileCell tileCell in level.rooms) {
				if (!tileCell.cell.isBlueprint) {
					Vector3 pos = InRoomPosition(level, tileCell.cell);
					if (pos == Vector3.zero)
						continue;
					level.AddItem(ItemIndex.MakeItem(this.heartPowder, pos));
					break;
				}
			}
		}

		// ensure food items in rooms.
		if (foodItemCount < this.maxFoodItemsPerFloor) {
			foreach (TileCell tileCell in level.rooms) {
				if (!tileCell.cell.isBlueprint) {
					Vector3 pos = InRoomPosition(level, tileCell.cell);
					if (pos == Vector3.zero)
						continue;
					level.AddItem(ItemIndex.ProcureRandomItem(ItemIndex.FOOD_CATEGORY, 0, pos));
					if (++foodItemCount == this.maxFoodItemsPerFloor)
						break;
				}
			}
		}
	}

	/// <summary>
	/// For each column it keeps only the lowest traversable tile without stairs, then picks one
	/// column at random. Vector3.zero means the cell has no such tile, and callers treat it as
	/// failure.
	/// </summary>
	public Vector3 InRoomPosition (Level level, Cell cell) {
		List<Vector3> positions = new List<Vector3> ();
		for (int x = cell.left; x < cell.right; x++) {
			for (int y = cell.bottom; y < cell.top; y++) {
				Vector3 pos = new Vector3(x, y, 0);
				if (!level.stairsByTile.ContainsKey(pos) && level.mapLayer[y, x].traversable) {
					positions.Add(new Vector3(x, y, 0));
					break;
				}
			}
		}
		if (positions.Count == 0)
			return Vector3.zero;
		return positions[UnityEngine.Random.Range(0, positions.Count)];
	}

	/// <summary>
	/// The chance per room is 0.3 + index/30 (index 6 gives 0.5), and the cap is rooms/3 + index/10
	/// (12 rooms at index 10 gives 5). Passes repeat over the rooms until the cap is met, so a
	/// group can go past it; floor 0's starting room is skipped.
	/// </summary>
	List<Vector3> PlaceMonsters (Game game, Level level, int levelIndex, Cell startingRoom) {

		List<TileCell> cells = level.rooms;
		List<Vector3> usedPositions = new List<Vector3> ();

		float roomMonsterChance = 0.3f + (((float)levelIndex) / 30f);

		int monsterLevel = levelIndex;
		int monsterTier = levelIndex / 2;

		int maxMonsters = cells.Count / 3 + levelIndex / 10;

		int placedMonsters = 0;
		while (placedMonsters < maxMonsters) {
			foreach (TileCell tileCell in cells) {
				if (tileCell.cell.isBlueprint || tileCell.cell == startingRoom)
					continue;

				if (UnityEngine.Random.value <= roomMonsterChance) {
					int amount = 1;
					int groupLevel = monsterLevel;
					float rnd = UnityEngine.Random.value;
					// Below the first 10% of rolls, floors above 2 spawn three at ceil(level/3);
					// below 30%, floors above 1 spawn two at ceil(level/2). For example, level 5
					// gives trios at 2 and pairs at 3.
					if (monsterLevel > 2 && rnd <= 0.1f) {
						groupLevel = Mathf.CeilToInt(monsterLevel / 3f);
						amount = 3;
					} else if (monsterLevel > 1 && rnd <= 0.3f) {
						groupLevel = Mathf.CeilToInt(monsterLevel / 2f);
						amount = 2;
					}

					for (int i = 0; i < amount; i++) {
						PlaceMonster(game, level, tileCell.cell, usedPositions, monsterTier, groupLevel);
						placedMonsters++;
					}
				}
			}
		}
		return usedPositions;
	}

	/// <summary>
	/// Tries 25 random spots for one not yet used; the spot is recorded before the monster is made,
	/// and false means no free spot was found.
	/// </summary>
	bool PlaceMonster (Game game, Level level, Cell roomCell, List<Vector3> usedPositions, int monsterTier, int monsterLevel) {

		for (int i = 0; i < 25; i++) {
			Vector3 pos = InRoomPosition(level, roomCell);
			if (!usedPositions.Contains(pos)) {
				usedPositions.Add(pos);
				
				// Select the monster according to monster tier.
				Actor actor = YokaiIndex.RandomYokai(monsterTier, new GameObject[]{ exp });
				
				actor.characterProgression.SetLevel(monsterLevel);
				actor.InitOnLevel(game, level, pos);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Places the chosen yokai without setting its level.
	/// </summary>
	public Actor PlaceMonsterDebug (Game game, Level level, int yokaiIndex, Vector3 position) {
		Actor actor = YokaiIndex.MakeYokai(yokaiIndex);
		actor.InitOnLevel(game, level, position);
		return actor;
	}

	void PlaceExp (Game game, Level level, Vector3 position) {
		Actor actor = YokaiIndex.MakeYokai(this.exp, Vector3.zero);
		
		actor.InitOnLevel(game, level, position);
	}

	/// <summary>
	/// Walks the ring one tile outside the room; a non-wall tile whose two neighbours along the
	/// ring are walls is treated as a doorway.
	/// </summary>
	void PlaceDoors (Level level, GameObject doorPrefab) {
		foreach (TileCell cell in level.rooms) {
			int left = cell.cell.left - 1;
			int right = cell.cell.right;
			int top = cell.cell.top;
			int bottom = cell.cell.bottom - 1;
			for (int x = left; x <= right; x++) {
				if (!level.mapLayer[bottom, x].wall && level.mapLayer[bottom, x - 1].wall
					&& level.mapLayer[bottom, x + 1].wall) {
					PlaceDoor(level, doorPrefab, new Vector3(x, bottom, 0));
				}

				if (!level.mapLayer[top, x].wall && level.mapLayer[top, x - 1].wall
					&& level.mapLayer[top, x + 1].wall) {
					PlaceDoor(level, doorPrefab, new Vector3(x, top, 0));
				}
			}
			for (int y = bottom; y <= top; y++) {
				if (!level.mapLayer[y, left].wall && level.mapLayer[y - 1, left].wall
					&& level.mapLayer[y + 1, left].wall) {
					PlaceDoor(level, doorPrefab, new Vector3(left, y, 0));
				}

				if (!level.mapLayer[y, right].wall && level.mapLayer[y - 1, right].wall
					&& level.mapLayer[y + 1, right].wall) {
					PlaceDoor(level, doorPrefab, new Vector3(right, y, 0));
				}
			}
		}
	}

	/// <summary>
	/// doorsByTile stops a second door where rooms share a wall tile; each doorway gets a door with
	/// 50% chance.
	/// </summary>
	void PlaceDoor (Level level, GameObject doorPrefab, Vector3 position) {
		if (!level.doorsByTile.ContainsKey(position)) {
			if (UnityEngine.Random.value < 0.5f) {
				TileMetaInfo tileMetaInfo = Instantiate (
					doorPrefab, 
					position, 
					Quaternion.identity).GetComponent<TileMetaInfo>();

				Door door = tileMetaInfo.GetComponent<Door>();
				door.tileMetaInfo = tileMetaInfo;

				level.AddDoor(door, position);
			}
		}
	}

	/// <summary>
	/// Redraws until it finds a regular room.
	/// </summary>
	Cell RandomNonBlueprintRoom (Level level) {
		Cell cell = RandomRoom(level);
		while (cell.isBlueprint)
			cell = RandomRoom(level);
		return cell;
	}

	Cell RandomRoom (Level level) {
		return level.rooms[UnityEngine.Random.Range(0, level.rooms.Count)].cell;
	}
	
	/// <summary>
	/// Redraws until the spot is neither in usedPositions nor a stair, then records it as used.
	/// </summary>
	Vector3 RandomUnoccupiedPositionInCell (Level level, Cell roomCell, List<Vector3> usedPositions) {
		while (true) {
			Vector3 pos = InRoomPosition(level, roomCell);
			
			if (!usedPositions.Contains(pos) && !level.stairsByTile.ContainsKey(pos)) {
				usedPositions.Add(pos);
				return pos;
			}
		}
	}
}
