// The tutorial: its fixed floor, its first lessons and its ways back to character creation.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests drive the tutorial through scripted Play commands and check its fixed map, the order of
/// its first lessons, and three ways back to character creation. Each scenario begins with
/// StartTutorial, which starts a tutorial-mode game and returns the player. Later steps then act on
/// that running game and read the log, the inventory, the level or the current scene name.
/// </summary>
public class TutorialTests
{
	/// <summary>
	/// Registers CharacterCreation after starting, so any later switch to it shows up in
	/// EngineHost.SceneName.
	/// </summary>
	static Actor StartTutorial()
	{
		Play.Start("InGameScene", null, new GameMode(GameMode.TUTORIAL, 0));
		// Built by the character creation job; a stand-in here shows that the load was asked for.
		EngineHost.RegisterScene("CharacterCreation", () => Make.SceneBasics());
		return Play.Player();
	}

	[Fact]
	public void EveryPlaceTheTutorialNamesIsFloorReachableFromTheStart()
	{
		Vector3 start = StartTutorial().transform.position;
		Level level = Play.Game().level;
		// Flat x,y pairs, read two at a time below.
		int[] xy = { 11, 1, 2, 25, 3, 25, 4, 25, 17, 39, 17, 36, 22, 36, 22, 39, 2, 24, 3, 24, 4, 24, 22, 37, 17, 37,
			19, 37, 20, 37, 19, 38, 20, 38, 14, 23, 14, 24, 15, 24, 14, 25, 15, 25, 5, 27, 6, 27, 6, 25, 6, 22, 22, 38,
			4, 28, 4, 38, 15, 38, 23, 38, 35, 33 };
		// These three places are offsets from wherever the player starts.
		var named = new List<Vector3> { start + new Vector3(3, 0), start + new Vector3(0, 2), start + new Vector3(0, 6) };
		for (int i = 0; i < xy.Length; i += 2) named.Add(new Vector3(xy[i], xy[i + 1]));

		// Breadth-first flood fill from the start over the four orthogonal neighbours.
		var reached = new HashSet<Vector3> { start };
		var queue = new Queue<Vector3>(reached);
		while (queue.Count > 0)
		{
			Vector3 p = queue.Dequeue();
			foreach (Vector3 step in new[] { new Vector3(1, 0), new Vector3(-1, 0), new Vector3(0, 1), new Vector3(0, -1) })
			{
				Vector3 q = p + step;
				// The map is indexed row (y) first, then column (x).
				TileMetaInfo tile = level.mapLayer[(int)q.y, (int)q.x];
				// Named tiles are entered even when not traversable. HashSet.Add returns false for
				// a tile already reached, so each tile is queued once.
				if ((tile.traversable || tile.door || named.Contains(q)) && reached.Add(q)) queue.Enqueue(q);
			}
		}
		foreach (Vector3 p in named)
		{
			// Each named place must both be reached and be a tile whose name starts with Floor.
			Assert.True(reached.Contains(p) && level.mapLayer[(int)p.y, (int)p.x].name.StartsWith("Floor"), p + " is no floor reached from the start");
		}
		// The door the door hook waits in front of.
		Assert.True(level.doorsByTile.ContainsKey(start + new Vector3(0, 3)));
	}

	[Fact]
	public void TheFirstLessonsGoOnWithTheirActions()
	{
		StartTutorial();
		Play.Do("tap Message Log");
		Play.Do("tap Message Log");
		Assert.Contains("This is game log", Play.Log());
		Play.Do("tap Message Log");
		Play.Do("tap Message Log");
		Assert.Contains("Proceed to the stack of items on your right.", Play.Log());
		// The pad's only key unlocked is the one to the right.
		for (int i = 0; i < 3; i++) Play.Do("tap East");
		Assert.Contains("Flick across an item in the dotted box", Play.Log());
		// The ground drawer's items after the inventory's empty box.
		Play.Do("flick Item(Clone)#4 left");
		Play.Do("flick Item(Clone)#3 left");
		Play.Do("flick Item(Clone)#3 left");
		// Three left flicks leave the inventory holding exactly three items.
		Assert.Equal(3, Play.Player().GetComponent<Inventory>().GetItems().Count);
		Play.Do("flick Item(Clone)#1 up");
		Assert.Contains("Tap any item to see what it does.", Play.Log());
		Play.NoErrors();
	}

	[Fact]
	public void TheWaysOutLeadBackToCharacterCreationAndRecordNoEnding()
	{
		StartTutorial();
		Play.Do("wait 2");
		Play.Do("tap Menu Button");
		Play.Do("tap Finish Tutorial");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);

		// Second way out: placed at (34,33), the player steps right and uses Get.
		StartTutorial().SetPosition(new Vector3(34, 33));
		Play.Do("key right");
		Play.Do("key Get");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);

		// Third way out: 1000 damage kills the player, then Continue is tapped.
		StartTutorial().TakeDamage(null, null, 1000);
		Play.Do("wait 1");
		Play.Do("tap Continue");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);
		// None of the three exits records an ending in the saved stats.
		Assert.Empty(Persistence.LoadStats().endings);
	}
}
