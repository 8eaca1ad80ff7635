using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds the floors. Inside a ring of solid rock the map is split into columns x rows sectors,
/// and each sector holds a room, a blueprint's room or a corridor junction. Neighbouring sectors
/// are joined by corridors along a random spanning tree, plus a few extra links for loops, so every
/// room can be reached; every tile left over becomes wall. A corridor enters a room through a
/// one-tile doorway in the ring of wall around the room, which is where World puts doors. Only
/// UnityEngine.Random is drawn from, so the same generator state and blueprints give the same floor.
/// </summary>
public class LevelGenerator : MonoBehaviour {
	public GameObject stairsUp;
	public GameObject stairsDown;

	/// <summary>
	/// Size of a floor in tiles.
	/// </summary>
	public int width = 48;
	public int height = 44;
	public int columns = 3;
	public int rows = 3;
	public int minRoomSize = 4;
	/// <summary>
	/// Rooms stay within PathFinder's search square (9 tiles each way), which World relies on when
	/// it checks that spots in a room reach the room's portals.
	/// </summary>
	public int maxRoomSize = 10;
	/// <summary>
	/// Most sectors left without a room; corridors cross them at a junction.
	/// </summary>
	public int maxJunctions = 2;
	/// <summary>
	/// Rooms a floor has at least besides its blueprint rooms: World puts each stairs in a plain
	/// room of its own.
	/// </summary>
	public int minPlainRooms = 4;
	/// <summary>
	/// Chance for each pair of neighbouring sectors the spanning tree left apart to be linked too.
	/// </summary>
	public float extraLinkChance = 0.15f;

	// Step by step generation for the developer scene
	private Biome biome;
	private IEnumerator steps;
	private Transform preview;

	private class Sector {
		public int column;
		public int row;
		public bool isRoom = true;
		/// <summary>
		/// A junction no corridor needs, left empty.
		/// </summary>
		public bool dropped;
		public RoomBlueprint blueprint;
		public int blueprintIndex = -1;
		/// <summary>
		/// The room, or the single tile of a junction.
		/// </summary>
		public Cell cell;
		public TileCell tileCell;
	}

	/// <summary>
	/// A corridor between neighbouring sectors; from is left of or below to.
	/// </summary>
	private class Link {
		public Sector from;
		public Sector to;

		public Link(Sector a, Sector b) {
			bool aFirst = a.row < b.row || (a.row == b.row && a.column < b.column);
			from = aFirst ? a : b;
			to = aFirst ? b : a;
		}

		public bool Horizontal {
			get { return from.row == to.row; }
		}

		public bool Joins(Sector sector) {
			return from == sector || to == sector;
		}
	}

	/// <summary>
	/// The map file of the fixed floor made when no blueprint list is given (the tutorial's).
	/// </summary>
	public const string FIXED_FLOOR = "TutorialFloor";

	/// <summary>
	/// A new floor of the given index with the biome's tiles. Each blueprint gets a room of its
	/// size, and room2blueprint receives the Cell.id of each blueprint's room, in blueprint order.
	/// With blueprints null the floor is the fixed one of the map file FIXED_FLOOR.
	/// </summary>
	public Level MakeLevel(int index, Biome biome, List<RoomBlueprint> blueprints, List<int> room2blueprint) {
		if (blueprints == null) {
			return ReadLevel(index, biome, ((TextAsset)Resources.Load(FIXED_FLOOR)).text);
		}
		Level[] built = new Level[1];
		IEnumerator build = Build(index, biome, blueprints, room2blueprint, false, built);
		while (build.MoveNext()) {
		}
		return built[0];
	}

	/// <summary>
	/// The biome NextStep builds with.
	/// </summary>
	public void SetBiome(Biome biome) {
		this.biome = biome;
	}

	/// <summary>
	/// Takes the floor being watched in the developer scene one step further: the plan, then each
	/// room, each corridor, the walls, and the finished level, all drawn as they are laid. Once a
	/// floor is finished, the next call clears it and starts a new floor with index step.
	/// </summary>
	public void NextStep(int step) {
		if (steps == null) {
			if (preview != null) {
				Destroy(preview.gameObject);
			}
			steps = Build(step, biome, new List<RoomBlueprint>(), new List<int>(), true, new Level[1]);
		}

		if (!steps.MoveNext()) {
			steps = null;
			NextStep(step);
		}
	}

	/// <summary>
	/// A floor drawn in a map file, top row first, one character per tile: '#' wall, '+' a closed
	/// door, a digit a tile of the room of that index (the rectangle around its digits), anything
	/// else hallway. A room's portals are its tiles next to open tiles outside it. As on a built
	/// floor, the outermost ring is rock.
	/// </summary>
	private Level ReadLevel(int index, Biome biome, string text) {
		string[] lines = text.TrimEnd().Replace("\r", "").Split('\n');
		int rows = lines.Length;
		int cols = lines[0].Length;
		TileMetaInfo[,] map = new TileMetaInfo[rows, cols];
		Transform boardHolder = new GameObject("Board").transform;
		Func<int, int, char> at = (x, y) => lines[rows - 1 - y][x];

		List<TileCell> rooms = new List<TileCell>();
		for (int id = 0; id < 10; id++) {
			int left = cols, bottom = rows, right = -1, top = -1;
			for (int y = 0; y < rows; y++) {
				for (int x = 0; x < cols; x++) {
					if (at(x, y) == (char)('0' + id)) {
						left = Mathf.Min(left, x);
						bottom = Mathf.Min(bottom, y);
						right = Mathf.Max(right, x);
						top = Mathf.Max(top, y);
					}
				}
			}
			if (right < 0) {
				break;
			}
			Cell cell = new Cell(left, bottom, right - left + 1, top - bottom + 1);
			cell.id = id;
			rooms.Add(new TileCell(cell, biome.floorTiles, boardHolder, map));
		}

		List<Vector3> doors = new List<Vector3>();
		for (int y = 0; y < rows; y++) {
			for (int x = 0; x < cols; x++) {
				char c = at(x, y);
				if (char.IsDigit(c)) {
					continue;
				}
				TileMetaInfo tile = LayTile(c == RoomBlueprint.WALL ? biome.wallTiles : biome.floorTiles, x, y, boardHolder, map);
				if (c == RoomBlueprint.WALL) {
					tile.wall = x > 0 && y > 0 && x < cols - 1 && y < rows - 1;
					continue;
				}
				if (c == RoomBlueprint.DOOR) {
					doors.Add(new Vector3(x, y, 0));
				}
				foreach (Vector3 step in new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, -1, 0), new Vector3(0, 1, 0) }) {
					char room = at(x + (int)step.x, y + (int)step.y);
					if (char.IsDigit(room)) {
						AddPortal(rooms[room - '0'], new Vector3(x + step.x, y + step.y, 0));
					}
				}
			}
		}

		Level level = new Level(index, boardHolder, map, rooms, new List<TileCell>());
		foreach (Vector3 door in doors) {
			PlaceDoor(biome.door, level, door, false);
		}
		return level;
	}

	private IEnumerator Build(int index, Biome biome, List<RoomBlueprint> blueprints, List<int> room2blueprint, bool reveal, Level[] built) {
		TileMetaInfo[,] map = new TileMetaInfo[height, width];
		Transform boardHolder = new GameObject("Board").transform;
		if (reveal) {
			preview = boardHolder;
		}

		List<Sector> sectors = PlanSectors(blueprints);
		List<Link> links = PlanLinks(sectors);
		yield return null;

		// Rooms take the first ids, in sector order, so rooms[i].cell.id == i.
		List<TileCell> rooms = new List<TileCell>();
		List<TileCell> hallways = new List<TileCell>();
		int nextId = 0;
		foreach (Sector sector in sectors) {
			if (!sector.isRoom) {
				continue;
			}

			sector.cell.id = nextId++;
			if (sector.blueprint != null) {
				LayBlueprintWalls(sector, biome, boardHolder, map);
			}
			sector.tileCell = new TileCell(sector.cell, biome.floorTiles, boardHolder, map);
			rooms.Add(sector.tileCell);

			if (reveal) {
				Reveal(map);
			}
			yield return null;
		}

		foreach (Sector sector in sectors) {
			if (sector.isRoom || sector.dropped) {
				continue;
			}

			sector.cell.id = nextId++;
			sector.tileCell = new TileCell(sector.cell, biome.floorTiles, boardHolder, map);
			sector.tileCell.portals.Add(new Vector3(sector.cell.left, sector.cell.bottom, 0));
			hallways.Add(sector.tileCell);
		}

		foreach (Link link in links) {
			nextId = Carve(link, biome, boardHolder, map, hallways, nextId);

			if (reveal) {
				Reveal(map);
			}
			yield return null;
		}

		// Everything not dug out is wall. The outermost ring is rock that even passing through
		// walls cannot enter (it is not a "wall"), so no actor ever stands on the map's edge, where
		// sight and neighbour checks would step off the map.
		for (int y = 0; y < height; y++) {
			for (int x = 0; x < width; x++) {
				if (map[y, x] != null) {
					continue;
				}

				TileMetaInfo tile = LayTile(biome.wallTiles, x, y, boardHolder, map);
				if (x == 0 || y == 0 || x == width - 1 || y == height - 1) {
					tile.wall = false;
				}
			}
		}

		if (reveal) {
			Reveal(map);
		}
		yield return null;

		Level level = new Level(index, boardHolder, map, rooms, hallways);
		foreach (Sector sector in sectors) {
			if (sector.blueprint != null) {
				PlaceBlueprintDoors(sector, biome.door, level, reveal);
			}
		}

		for (int i = 0; i < blueprints.Count; i++) {
			foreach (Sector sector in sectors) {
				if (sector.blueprintIndex == i) {
					room2blueprint.Add(sector.cell.id);
					break;
				}
			}
		}

		built[0] = level;
		if (reveal) {
			preview = level.masterTransform;
		}
		yield return null;
	}

	/// <summary>
	/// Decides which sectors are junctions and which hold blueprints, then the place and size of
	/// every room. Sectors are listed row by row from the bottom, left to right.
	/// </summary>
	private List<Sector> PlanSectors(List<RoomBlueprint> blueprints) {
		List<Sector> sectors = new List<Sector>();
		for (int row = 0; row < rows; row++) {
			for (int column = 0; column < columns; column++) {
				Sector sector = new Sector();
				sector.column = column;
				sector.row = row;
				sectors.Add(sector);
			}
		}

		int roomsNeeded = blueprints.Count + minPlainRooms;
		if (roomsNeeded > sectors.Count) {
			throw new InvalidOperationException("A floor of " + sectors.Count + " sectors cannot hold " + blueprints.Count + " blueprint rooms");
		}

		List<Sector> free = new List<Sector>(sectors);
		int junctions = Mathf.Min(UnityEngine.Random.Range(0, maxJunctions + 1), sectors.Count - roomsNeeded);
		for (int i = 0; i < junctions; i++) {
			Sector sector = free[UnityEngine.Random.Range(0, free.Count)];
			free.Remove(sector);
			sector.isRoom = false;
		}
		for (int i = 0; i < blueprints.Count; i++) {
			Sector sector = free[UnityEngine.Random.Range(0, free.Count)];
			free.Remove(sector);
			sector.blueprint = blueprints[i];
			sector.blueprintIndex = i;
		}

		// A room keeps two tiles from its sector's sides: one for its wall and one more, so the
		// rooms of neighbouring sectors have at least two tiles of corridor between their walls.
		int sectorWidth = (width - 2) / columns;
		int sectorHeight = (height - 2) / rows;
		int innerWidth = sectorWidth - 4;
		int innerHeight = sectorHeight - 4;
		foreach (Sector sector in sectors) {
			int innerLeft = 1 + sector.column * sectorWidth + 2;
			int innerBottom = 1 + sector.row * sectorHeight + 2;

			if (!sector.isRoom) {
				sector.cell = new Cell(
					innerLeft + UnityEngine.Random.Range(0, innerWidth),
					innerBottom + UnityEngine.Random.Range(0, innerHeight),
					1, 1);
				continue;
			}

			int roomWidth, roomHeight;
			if (sector.blueprint != null) {
				roomWidth = sector.blueprint.width;
				roomHeight = sector.blueprint.height;
				if (roomWidth > innerWidth || roomHeight > innerHeight) {
					throw new InvalidOperationException("Blueprint " + sector.blueprint.name + " is larger than " + innerWidth + "x" + innerHeight);
				}
			} else {
				roomWidth = UnityEngine.Random.Range(minRoomSize, Mathf.Min(maxRoomSize, innerWidth) + 1);
				roomHeight = UnityEngine.Random.Range(minRoomSize, Mathf.Min(maxRoomSize, innerHeight) + 1);
			}

			sector.cell = new Cell(
				innerLeft + UnityEngine.Random.Range(0, innerWidth - roomWidth + 1),
				innerBottom + UnityEngine.Random.Range(0, innerHeight - roomHeight + 1),
				roomWidth, roomHeight);
			sector.cell.isBlueprint = sector.blueprint != null;
		}

		return sectors;
	}

	/// <summary>
	/// A random spanning tree over the sectors, so that every sector is reached, plus extra links.
	/// Junctions left with one link or none are then dropped with their corridor, so no corridor
	/// ends in nothing.
	/// </summary>
	private List<Link> PlanLinks(List<Sector> sectors) {
		List<Link> links = new List<Link>();
		List<Sector> joined = new List<Sector>();
		joined.Add(sectors[UnityEngine.Random.Range(0, sectors.Count)]);

		while (joined.Count < sectors.Count) {
			List<Link> frontier = new List<Link>();
			foreach (Sector sector in joined) {
				foreach (Sector neighbour in Neighbours(sectors, sector)) {
					if (!joined.Contains(neighbour)) {
						frontier.Add(new Link(sector, neighbour));
					}
				}
			}

			Link link = frontier[UnityEngine.Random.Range(0, frontier.Count)];
			links.Add(link);
			joined.Add(joined.Contains(link.from) ? link.to : link.from);
		}

		foreach (Sector sector in sectors) {
			foreach (Sector neighbour in Neighbours(sectors, sector)) {
				// Each pair once: from the sector to its right or upper neighbour.
				if (neighbour.row < sector.row || neighbour.column < sector.column || Linked(links, sector, neighbour)) {
					continue;
				}
				if (UnityEngine.Random.value < extraLinkChance) {
					links.Add(new Link(sector, neighbour));
				}
			}
		}

		bool dropping = true;
		while (dropping) {
			dropping = false;
			foreach (Sector sector in sectors) {
				if (sector.isRoom || sector.dropped) {
					continue;
				}

				int linkCount = 0;
				foreach (Link link in links) {
					if (link.Joins(sector)) {
						linkCount++;
					}
				}

				if (linkCount <= 1) {
					links.RemoveAll(link => link.Joins(sector));
					sector.dropped = true;
					dropping = true;
				}
			}
		}

		return links;
	}

	private List<Sector> Neighbours(List<Sector> sectors, Sector sector) {
		List<Sector> neighbours = new List<Sector>();
		if (sector.column + 1 < columns) {
			neighbours.Add(sectors[sector.row * columns + sector.column + 1]);
		}
		if (sector.row + 1 < rows) {
			neighbours.Add(sectors[(sector.row + 1) * columns + sector.column]);
		}
		if (sector.column > 0) {
			neighbours.Add(sectors[sector.row * columns + sector.column - 1]);
		}
		if (sector.row > 0) {
			neighbours.Add(sectors[(sector.row - 1) * columns + sector.column]);
		}
		return neighbours;
	}

	private bool Linked(List<Link> links, Sector a, Sector b) {
		foreach (Link link in links) {
			if (link.Joins(a) && link.Joins(b)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Digs the corridor of a link. "Along" is the axis the link runs on (x for sectors side by
	/// side), "across" the other one. The corridor leaves the lower sector, runs along, turns
	/// across at a random place between the two and runs along again into the upper sector; each
	/// straight piece becomes a hallway cell with its two ends as portals. A room is left through a
	/// doorway in its wall, which belongs to no cell, and the tile inside it in front of the doorway
	/// becomes one of the room's portals. Returns the next free cell id.
	/// </summary>
	private int Carve(Link link, Biome biome, Transform boardHolder, TileMetaInfo[,] map, List<TileCell> hallways, int nextId) {
		bool horizontal = link.Horizontal;
		Sector a = link.from;
		Sector b = link.to;

		int startAlong, startAcross;
		if (a.isRoom) {
			// First along-coordinate past the room
			int edge = horizontal ? a.cell.right : a.cell.top;
			startAcross = ChooseDoorway(a, horizontal, edge - 1);
			Vector3 doorway = Point(horizontal, edge, startAcross);
			LayTile(biome.floorTiles, (int)doorway.x, (int)doorway.y, boardHolder, map);
			AddPortal(a.tileCell, Point(horizontal, edge - 1, startAcross));
			startAlong = edge + 1;
		} else {
			startAlong = (horizontal ? a.cell.left : a.cell.bottom) + 1;
			startAcross = horizontal ? a.cell.bottom : a.cell.left;
		}

		int endAlong, endAcross;
		if (b.isRoom) {
			// First along-coordinate inside the room
			int edge = horizontal ? b.cell.left : b.cell.bottom;
			endAcross = ChooseDoorway(b, horizontal, edge);
			Vector3 doorway = Point(horizontal, edge - 1, endAcross);
			LayTile(biome.floorTiles, (int)doorway.x, (int)doorway.y, boardHolder, map);
			AddPortal(b.tileCell, Point(horizontal, edge, endAcross));
			endAlong = edge - 2;
		} else {
			endAlong = (horizontal ? b.cell.left : b.cell.bottom) - 1;
			endAcross = horizontal ? b.cell.bottom : b.cell.left;
		}

		int turn = UnityEngine.Random.Range(startAlong, endAlong + 1);
		nextId = Leg(Point(horizontal, startAlong, startAcross), Point(horizontal, turn, startAcross), biome, boardHolder, map, hallways, nextId);
		if (endAcross != startAcross) {
			int step = endAcross > startAcross ? 1 : -1;
			nextId = Leg(Point(horizontal, turn, startAcross + step), Point(horizontal, turn, endAcross), biome, boardHolder, map, hallways, nextId);
		}
		if (turn < endAlong) {
			nextId = Leg(Point(horizontal, turn + 1, endAcross), Point(horizontal, endAlong, endAcross), biome, boardHolder, map, hallways, nextId);
		}

		return nextId;
	}

	/// <summary>
	/// The across-coordinate of a doorway on the side of the sector's room where the inside tile's
	/// along-coordinate is insideAlong. In a blueprint's room the tile in front of the doorway must
	/// be open.
	/// </summary>
	private int ChooseDoorway(Sector sector, bool horizontal, int insideAlong) {
		Cell cell = sector.cell;
		int first = horizontal ? cell.bottom : cell.left;
		int last = horizontal ? cell.top : cell.right;

		List<int> candidates = new List<int>();
		for (int across = first; across < last; across++) {
			Vector3 inside = Point(horizontal, insideAlong, across);
			if (sector.blueprint == null || sector.blueprint.IsOpen((int)inside.x - cell.left, (int)inside.y - cell.bottom)) {
				candidates.Add(across);
			}
		}

		if (candidates.Count == 0) {
			throw new InvalidOperationException("Blueprint " + sector.blueprint.name + " has no open tile on a side a hallway has to enter");
		}
		return candidates[UnityEngine.Random.Range(0, candidates.Count)];
	}

	private static Vector3 Point(bool horizontal, int along, int across) {
		return horizontal ? new Vector3(along, across, 0) : new Vector3(across, along, 0);
	}

	private static void AddPortal(TileCell tileCell, Vector3 portal) {
		if (!tileCell.portals.Contains(portal)) {
			tileCell.portals.Add(portal);
		}
	}

	/// <summary>
	/// One straight piece of corridor from first to last, both included, as a hallway cell.
	/// </summary>
	private int Leg(Vector3 first, Vector3 last, Biome biome, Transform boardHolder, TileMetaInfo[,] map, List<TileCell> hallways, int nextId) {
		int left = (int)Mathf.Min(first.x, last.x);
		int bottom = (int)Mathf.Min(first.y, last.y);
		Cell cell = new Cell(left, bottom, (int)Mathf.Abs(last.x - first.x) + 1, (int)Mathf.Abs(last.y - first.y) + 1);
		cell.id = nextId;

		TileCell tileCell = new TileCell(cell, biome.floorTiles, boardHolder, map);
		tileCell.portals.Add(first);
		if (last != first) {
			tileCell.portals.Add(last);
		}
		hallways.Add(tileCell);

		return nextId + 1;
	}

	private void LayBlueprintWalls(Sector sector, Biome biome, Transform boardHolder, TileMetaInfo[,] map) {
		RoomBlueprint blueprint = sector.blueprint;
		for (int y = 0; y < blueprint.height; y++) {
			for (int x = 0; x < blueprint.width; x++) {
				if (blueprint.IsWall(x, y)) {
					LayTile(biome.wallTiles, sector.cell.left + x, sector.cell.bottom + y, boardHolder, map);
				}
			}
		}
	}

	/// <summary>
	/// The blueprint's doors stand on floor inside its room and start closed.
	/// </summary>
	private void PlaceBlueprintDoors(Sector sector, GameObject doorPrefab, Level level, bool reveal) {
		RoomBlueprint blueprint = sector.blueprint;
		for (int y = 0; y < blueprint.height; y++) {
			for (int x = 0; x < blueprint.width; x++) {
				if (!blueprint.IsDoor(x, y)) {
					continue;
				}

				PlaceDoor(doorPrefab, level, new Vector3(sector.cell.left + x, sector.cell.bottom + y, 0), reveal);
			}
		}
	}

	private void PlaceDoor(GameObject doorPrefab, Level level, Vector3 position, bool reveal) {
		TileMetaInfo tileMetaInfo = Instantiate(doorPrefab, position, Quaternion.identity).GetComponent<TileMetaInfo>();
		Door door = tileMetaInfo.GetComponent<Door>();
		door.tileMetaInfo = tileMetaInfo;
		level.AddDoor(door, position);

		if (reveal) {
			tileMetaInfo.SetVisible(true);
		}
	}

	/// <summary>
	/// A random tile of prefabs at (x, y), with no cell.
	/// </summary>
	private TileMetaInfo LayTile(GameObject[] prefabs, int x, int y, Transform boardHolder, TileMetaInfo[,] map) {
		GameObject prefab = prefabs[UnityEngine.Random.Range(0, prefabs.Length)];
		TileMetaInfo tile = Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<TileMetaInfo>();
		tile.transform.SetParent(boardHolder);
		map[y, x] = tile;
		return tile;
	}

	/// <summary>
	/// Draws every tile laid so far, for the developer watching NextStep.
	/// </summary>
	private void Reveal(TileMetaInfo[,] map) {
		foreach (TileMetaInfo tile in map) {
			if (tile != null) {
				tile.SetVisible(true);
			}
		}
	}
}
