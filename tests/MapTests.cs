/*
 * Checks floor generation, stairs, snapshots, blueprints, doors, decor, sight, paths and the
 * developer scenes, mostly by starting a scene with Play and calling the level's methods directly.
 * Two helpers turn a Level into comparable data: Reachable floods outward from a tile, and Layout
 * prints one character per tile plus each stairs' position and direction, so two floors match when
 * their strings do. Generation is made repeatable by seeding Unity's Random before MakeLevel, and
 * each generated floor's masterTransform is destroyed, with a frame run, before the next one is
 * built.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class MapTests
{
	static World World() { return GameObject.Find("World").GetComponent<World>(); }

	/// <summary>Tiles reached by walking from a tile, doors counted as passable.</summary>
	static HashSet<Vector3> Reachable(Level level, Vector3 start)
	{
		// Breadth-first search over the four orthogonal neighbours; the start counts as reached
		// even if it is not walkable.
		var seen = new HashSet<Vector3> { start };
		var queue = new Queue<Vector3>();
		queue.Enqueue(start);
		while (queue.Count > 0)
		{
			Vector3 p = queue.Dequeue();
			foreach (Vector3 step in new[] { new Vector3(1, 0), new Vector3(-1, 0), new Vector3(0, 1), new Vector3(0, -1) })
			{
				Vector3 next = p + step;
				// Positions off the map are skipped; mapLayer is indexed [y, x].
				if (next.x < 0 || next.y < 0 || next.x >= level.width || next.y >= level.height) continue;
				TileMetaInfo tile = level.mapLayer[(int)next.y, (int)next.x];
				// Doors pass because a closed door's tile is not traversable; seen.Add both marks
				// a tile and rejects repeats, so each is queued once.
				if (tile == null || !(tile.traversable || tile.door) || !seen.Add(next)) continue;
				queue.Enqueue(next);
			}
		}
		return seen;
	}

	static string Layout(Level level)
	{
		var layout = new System.Text.StringBuilder();
		for (int y = 0; y < level.height; y++)
		{
			for (int x = 0; x < level.width; x++)
			{
				TileMetaInfo tile = level.mapLayer[y, x];
				// Wall is tested before door and door before traversable, so a tile with several
				// flags prints the first match; 'x' is a non-null tile with none of them and ' ' a
				// null one.
				layout.Append(tile == null ? ' ' : tile.wall ? '#' : tile.door ? '+' : tile.traversable ? '.' : 'x');
			}
			layout.Append('\n');
		}
		// Stairs are appended so two layouts with the same tiles still differ when their stairs
		// differ.
		foreach (Stairs stairs in level.stairsList) layout.Append(stairs.transform.position + " " + stairs.direction + "\n");
		return layout.ToString();
	}

	[Fact]
	public void EveryRoomOfAGeneratedFloorIsReachableAndTheSameSeedGivesTheSameFloor()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		World world = World();
		var mode = new GameMode(GameMode.ENDLESS, 8);
		foreach (int seed in new[] { 7, 1234, -99, 555555 })
		{
			// Zeroing specifiedSeed undoes the fixed value Play.Load sets, leaving
			// Random.InitState to vary the floors.
			world.specifiedSeed = 0;
			Random.InitState(seed);
			var rooms = new List<int>();
			Level level = world.levelGenerator.MakeLevel(3, world.biomes[0], new List<RoomBlueprint>(), rooms);
			// Flooding from the first room's centre must reach every room's centre.
			var reached = Reachable(level, new Vector3(level.rooms[0].cell.centerX, level.rooms[0].cell.centerY));
			foreach (TileCell room in level.rooms) Assert.Contains(new Vector3(room.cell.centerX, room.cell.centerY), reached);
			string first = Layout(level);
			// Object.Destroy is deferred to the end of the frame, hence the RunFrame at the bottom
			// of the loop.
			Object.Destroy(level.masterTransform.gameObject);

			// Reseeding with the same value must give an identical Layout string.
			Random.InitState(seed);
			Level again = world.levelGenerator.MakeLevel(3, world.biomes[0], new List<RoomBlueprint>(), new List<int>());
			Assert.Equal(first, Layout(again));
			Object.Destroy(again.masterTransform.gameObject);
			EngineHost.RunFrame();
		}
		Play.NoErrors();
	}

	[Fact]
	public void StairsArePlacedAsTheFloorsPositionAsks()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		World world = World();
		var counts = new Dictionary<int, int>();
		// At index 0 both stairs lead down (direction 1); at index 4 there are two down and two up
		// whose destination is 3, the floor above.
		world.MakeLevel(game, new GameMode(GameMode.ENDLESS, 8), 0, null);
		Assert.Equal(2, game.level.stairsList.Count);
		Assert.All(game.level.stairsList, stairs => Assert.Equal(1, stairs.direction));
		world.MakeLevel(game, new GameMode(GameMode.ENDLESS, 8), 4, null);
		Assert.Equal(2, game.level.stairsList.FindAll(stairs => stairs.direction == 1).Count);
		Assert.Equal(2, game.level.stairsList.FindAll(stairs => stairs.direction == -1 && stairs.destination == 3).Count);
		// The last floor of a hunt leads nowhere further.
		world.MakeLevel(game, new GameMode(GameMode.HUNT, 8), world.depth - 1, null);
		// world.depth - 1 is the last floor, so both of its stairs only lead up.
		Assert.Equal(2, game.level.stairsList.Count);
		Assert.All(game.level.stairsList, stairs => Assert.Equal(-1, stairs.direction));
	}

	[Fact]
	public void AFloorRebuiltFromItsSnapshotIsTheSameFloor()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		World world = World();
		var mode = new GameMode(GameMode.ENDLESS, 8);
		world.MakeLevel(game, mode, 2, null);
		Level original = game.level;
		string layout = Layout(original);
		Level.Snapshot snapshot = original.TakeSnapshot();
		var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
		new BinaryFormatter().Serialize(stream, snapshot);
		stream.Position = 0;
		snapshot = (Level.Snapshot)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
		Object.Destroy(original.masterTransform.gameObject);
		// The frame lets the old floor's objects go before the rebuilt one is made.
		EngineHost.RunFrame();

		// Rebuilding takes two steps: MakeLevel given the snapshot, then Restore applying it.
		world.MakeLevel(game, mode, 2, snapshot);
		game.level.Restore(game, snapshot);
		Assert.Equal(layout, Layout(game.level));
		Assert.Equal(snapshot.blueprintsNames, game.level.blueprintsNames);
		Assert.Equal(snapshot.actorSnapshots.Count, game.level.GetActors().Count);
		Play.NoErrors();
	}

	[Fact]
	public void ABlueprintIsReadAndFillsItsRoomOnlyOnANewFloor()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		// A line starting with ';' is a comment, header lines follow, legend maps 'o' to item 101,
		// and '---' separates the header from the 3 by 2 grid.
		RoomBlueprint blueprint = RoomBlueprint.Load("; test\nname offering\nminLevel 2\nsize 3 2\nlegend o item 101\n---\n.o.\n...\n");
		Assert.Equal("offering", blueprint.name);
		Assert.Equal(2, blueprint.minLevel);
		Assert.Equal(3, blueprint.width);
		Assert.Equal(2, blueprint.height);

		Level level = game.level;
		TileCell room = level.rooms[0];
		Cell cell = new Cell(room.cell.left, room.cell.bottom, 3, 2);
		int before = ItemCount(level);
		// With the fourth argument false nothing is placed; with true the item appears.
		blueprint.Fill(game, level, cell, false, 2);
		Assert.Equal(before, ItemCount(level));
		blueprint.Fill(game, level, cell, true, 2);
		// 'o' sits in the first text row, second column, so with rows read top down it lands at
		// (left + 1, top - 1).
		Pile pile = level.ItemsAt(new Vector3(cell.left + 1, cell.top - 1));
		Assert.NotNull(pile);
		Assert.Contains(pile.GetItems(), item => item.itemIndex == 101);
	}

	static int ItemCount(Level level)
	{
		int count = 0;
		foreach (Pile pile in level.GetItems()) count += pile.ItemCount();
		return count;
	}

	[Fact]
	public void ADoorOpenedLetsThroughAndLetsSightThrough()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		Level level = game.level;
		var doors = new List<Vector3>(level.doorsByTile.Keys);
		Vector3 door = doors[0];
		TileMetaInfo tile = level.mapLayer[(int)door.y, (int)door.x];
		Assert.False(tile.traversable);
		Assert.False(tile.transparent);

		// The action is bound to the player and performed directly; opening must flip traversable,
		// transparent and canShootThrough on the same tile object.
		var open = new ToggleDoorState(door);
		open.Bind(player);
		Assert.True(open.Perform(new List<IAction>(), new GameResult()).succeeded);
		Assert.True(level.doorsByTile[door].isOpened);
		Assert.True(tile.traversable);
		Assert.True(tile.transparent);
		Assert.True(tile.canShootThrough);
	}

	[Fact]
	public void PathsGoStepByStepAroundWallsAndSightStopsAtWalls()
	{
		Play.Start("LevelGeneration");
		World world = World();
		Random.InitState(42);
		Level level = world.levelGenerator.MakeLevel(0, world.biomes[0], new List<RoomBlueprint>(), new List<int>());
		Cell room = level.rooms[0].cell;
		Vector3 from = new Vector3(room.left, room.bottom);
		Vector3 to = new Vector3(room.right - 1, room.top - 1);
		Vector3[] path = PathFinder.FindPath(level, null, from, to);
		// The path excludes the start and equals the Manhattan distance: in a 5 by 4 room that is
		// 4 + 3 = 7 steps.
		Assert.Equal(room.width - 1 + room.height - 1, path.Length);
		Vector3 at = from;
		foreach (Vector3 step in path)
		{
			// Every step moves exactly one tile orthogonally onto a traversable tile.
			Assert.Equal(1f, Mathf.Abs(step.x - at.x) + Mathf.Abs(step.y - at.y));
			Assert.True(level.mapLayer[(int)step.y, (int)step.x].traversable);
			at = step;
		}
		Assert.Equal(to, at);
		// An unreachable target gives an empty path rather than a partial one.
		Assert.Empty(PathFinder.FindPath(level, null, from, new Vector3(0, 0)));

		var eye = new GameObject("Eye").AddComponent<FOV>();
		eye.transform.position = new Vector3(room.centerX, room.centerY);
		eye.SetMap(level.mapLayer);
		eye.Calculate(level.mapLayer);
		Assert.True(eye.InFov(new Vector3(room.left, room.bottom)));
		Assert.False(eye.InFov(new Vector3(0, 0)));
		// Behind the room's wall nothing is seen.
		Assert.False(eye.InFov(new Vector3(room.left - 2, room.centerY)));
	}

	[Fact]
	public void SightOverOpenGroundEndsAtItsDistanceAndALineFromACellToItselfIsEmpty()
	{
		Play.Start("LevelGeneration");
		// Open ground with no wall before the map's edge.
		var map = new TileMetaInfo[40, 40];
		TileMetaInfo floor = Content.FloorTile.GetComponent<TileMetaInfo>();
		for (int y = 0; y < 40; y++) for (int x = 0; x < 40; x++) map[y, x] = floor;
		var fovMap = new int[40, 40];
		// With radius 3 from (20, 20) and fovMap indexed [y, x], x = 23 is seen, x = 24 is not,
		// and y = 39 is far out of range.
		SymmetricalShadowCast.ComputeVisibility(20, 20, 3, fovMap, 1, map);
		Assert.Equal(1, fovMap[20, 23]);
		Assert.Equal(0, fovMap[20, 24]);
		Assert.Equal(0, fovMap[39, 20]);

		// A line from a cell to itself has no points.
		Assert.Empty(Brezenham.MakeLine(new Vector3(5, 5), new Vector3(5, 5), true));
	}

	[Fact]
	public void DecorLeftOnATileKeepsItBlockedWhenOtherDecorThereIsTakenAway()
	{
		Play.Start("InGameScene");
		Level level = Play.Game().level;
		Vector3 at = Play.FreeTileBesidePlayer();
		TileMetaInfo tile = level.mapLayer[(int)at.y, (int)at.x];
		Decor rock = DecorIndex.MakeDecor(3, at);
		Decor urn = DecorIndex.MakeDecor(6, at);
		// Both decors block the tile; removing one must leave it blocked while the other remains,
		// and removing both frees it.
		level.AddDecor(rock);
		level.AddDecor(urn);
		level.RemoveDecor(urn);
		Assert.False(tile.traversable);
		Assert.False(tile.canShootThrough);
		level.RemoveDecor(rock);
		Assert.True(tile.traversable);
		Assert.True(tile.canShootThrough);
	}

	[Fact]
	public void AnItemLyingOnDirtInSightPrintsAboveIt()
	{
		Play.Start("InGameScene");
		Level level = Play.Game().level;
		Vector3 player = Play.Player().transform.position;
		Vector3 beside = Play.FreeTileBesidePlayer();
		level.AddDecor(DecorIndex.MakeDecor(Content.Decor("Dirt"), beside));
		level.AddItem(ItemIndex.MakeItem(ItemIndex.CORPSES_CATEGORY, beside));
		// Resting passes a turn so the screen is redrawn with the new item.
		Play.Do("key Rest");
		string[] rows = Play.Screen().Split('\n');
		int row = System.Array.FindIndex(rows, line => line.Contains("@"));
		// Columns follow x, but rows are subtracted by the y offset because screen rows go down
		// while y goes up: a tile one above the player is the row before the '@'.
		int column = rows[row].IndexOf('@') + (int)(beside.x - player.x);
		Assert.Equal('!', rows[row - (int)(beside.y - player.y)][column]);
		Play.NoErrors();
	}

	[Fact]
	public void TheDeveloperScenesDrawFloorsAndBlueprints()
	{
		Play.Start("LevelGeneration");
		Play.Do("tap Step");
		Play.Do("tap Step");
		Assert.Contains("....", Play.Screen());
		Play.Do("tap Generate");
		string floor = Play.Screen();
		Assert.Contains("#####", floor);
		Assert.Contains("....", floor);

		Play.Start("BlueprintViewer");
		Assert.Contains("[Blueprint(Clone)#2] shrine", Play.Screen());
		Play.Do("tap Blueprint(Clone)#2");
		// The shrine: two rocks in its second row and its powder below them.
		Assert.Matches("\\.\\.\\*\\.\\*\\.\\.\\s+\\.\\.\\.!\\.\\.\\.", Play.Screen());
		Play.NoErrors();
	}
}
