/*
 * Tests a whole run in the game scene through the hosted engine: moving, resting, doors and sight,
 * the minimap and log taps, fights and levelling, stairs, death by blows, hunger or summons, save
 * and continue, and edge cases of monster behaviour. Helpers find tiles on the current level:
 * Floor tells whether a tile is free walkable floor, and Row, Unseen and DeepRock scan the map row
 * by row for a needed layout. SpawnBeside places a monster next to the player and brings
 * visibility up to date. Most tests end with Play.NoErrors after their own checks.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Places beside the player, runs a frame, then marks visibility dirty and recomputes it from
	/// the player's view so the new monster is seen.
	/// </summary>
	static Actor SpawnBeside(int yokai)
	{
		Game game = Play.Game();
		Actor monster = GameObject.Find("World").GetComponent<World>().PlaceMonsterDebug(game, game.level, yokai, Play.FreeTileBesidePlayer());
		EngineHost.RunFrame();
		game.level.DirtyVisibility();
		game.level.RefreshVisibility(game.playerMonster.fov);
		return monster;
	}

	static int Discovered(Level level)
	{
		int count = 0;
		// Null cells in the map layer are skipped; only tiles flagged discovered are counted.
		foreach (TileMetaInfo tile in level.mapLayer) if (tile != null && tile.discovered) count++;
		return count;
	}

	[Fact]
	public void ThePlayerWalksRestsOpensDoorsAndSeesMore()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		Assert.Contains("@", Play.Screen());
		Assert.Contains("Floor 1", Play.Screen());

		Vector3 start = player.transform.position;
		Vector3 free = Play.FreeTileBesidePlayer();
		// KeyTowards turns a one-tile offset into the matching key command.
		Play.Do(Play.KeyTowards(free - start));
		Assert.Equal(free, player.transform.position);

		string[] pad = { "East", "West", "North", "South" };
		Vector3[] steps = { new Vector3(1, 0), new Vector3(-1, 0), new Vector3(0, 1), new Vector3(0, -1) };
		Vector3 here = player.transform.position;
		Vector3 next = Play.FreeTileBesidePlayer();
		// The pad name at the index of the matching step is tapped. A diagonal free tile is in no
		// entry, so IndexOf gives -1 and the array access throws.
		Play.Do("tap " + pad[System.Array.IndexOf(steps, next - here)]);
		Assert.Equal(next, player.transform.position);

		var turns = player.gameObject.AddComponent<TurnCounter>();
		player.turnExecutor.ScanComponentsImmediately();
		Play.Do("key Rest");
		Assert.Equal(1, turns.turns);
		Assert.Equal(next, player.transform.position);

		// A closed door: walking into it opens it, without stepping in.
		Vector3 door = new List<Vector3>(game.level.doorsByTile.Keys)[0];
		Vector3 before = Vector3.zero;
		// Keeps the last walkable, wall-free, empty neighbour of the door. If there is none,
		// before stays at the origin.
		foreach (Vector3 step in steps)
		{
			TileMetaInfo tile = game.level.mapLayer[(int)(door.y + step.y), (int)(door.x + step.x)];
			if (tile != null && tile.traversable && !tile.wall && game.level.ActorAt(door + step) == null) before = door + step;
		}
		// Discovered tiles are counted before the door opens, since opening it must reveal more.
		int seen = Discovered(game.level);
		player.SetPosition(before);
		game.level.RefreshVisibility(player.fov);
		// Bumping the door must open it and leave the player standing on before.
		Play.Do(Play.KeyTowards(door - before));
		Assert.True(game.level.doorsByTile[door].isOpened);
		Assert.Equal(before, player.transform.position);
		Assert.Contains("You open the door.", Play.Log());
		Assert.True(Discovered(game.level) > seen);
		Play.NoErrors();
	}

	[Fact]
	public void TheMinimapGrowsOnATapAndTheLogOpensOnADoubleTap()
	{
		Play.Start("InGameScene");
		string screen = Play.Screen();
		Assert.Contains("[Minimap Right]", screen);
		Play.Do("tap Minimap Right");
		Assert.NotNull(GameObject.Find("Big Minimap"));
		Assert.Null(GameObject.Find("Minimap Right"));
		Play.Do("tap Big Minimap");
		Assert.Null(GameObject.Find("Big Minimap"));

		Assert.Null(GameObject.Find("Log Scrollbar"));
		// Two taps with no wait between count as a double tap and open the log. The wait keeps the
		// next pair from joining them.
		Play.Do("tap Message Log");
		Play.Do("tap Message Log");
		Assert.NotNull(GameObject.Find("Log Scrollbar"));
		Play.Do("wait 1");
		Play.Do("tap Message Log");
		Play.Do("tap Message Log");
		Assert.Null(GameObject.Find("Log Scrollbar"));
		Play.NoErrors();
	}

	[Fact]
	public void MonstersAttackAndDieAndTheExperienceCreatureLevelsThePlayerUp()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		player.status.canDie = false;

		Actor monster = SpawnBeside(2);
		// Four rests give the monster beside the player time to swing; either outcome is logged.
		for (int i = 0; i < 4; i++) Play.Do("key Rest");
		Assert.Matches("Chochin Obake (hits|misses) you", Play.Log());

		// One hp and a to-hit of 1000 make the single bump below a kill.
		monster.stats.hp.Set(1);
		player.stats.bonusToHit = 1000;
		Play.Do(Play.KeyTowards(monster.transform.position - player.transform.position));
		Assert.True(monster.status.isDead);
		Assert.Contains("Chochin Obake dies.", Play.Log());

		Actor hitodama = SpawnBeside(5);
		Play.Do(Play.KeyTowards(hitodama.transform.position - player.transform.position));
		// The test expects the level field to read 1 together with the "reached level 2" message.
		Assert.Equal(1, player.characterProgression.level);
		Assert.Contains("You have reached level 2!", Play.Log());
		Play.NoErrors();
	}

	[Fact]
	public void StairsLeadToANewFloorAndBackToTheFloorAsItWasLeft()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		player.status.canDie = false;
		Level first = game.level;
		// Fingerprint of the floor: its count of discovered tiles and its seed, compared after the
		// return trip.
		string layout = first.TakeSnapshot().discoveredTiles.Length + " " + first.levelSeed;
		Vector3 mark = Play.FreeTileBesidePlayer();
		Item left = ItemIndex.MakeItem(102, mark);
		first.AddItem(left);

		// Down stairs have direction 1. If the floor has none, Find gives null and the next line
		// throws.
		Stairs down = first.stairsList.Find(stairs => stairs.direction == 1);
		player.SetPosition(down.transform.position);
		Play.Do("key Descend");
		Assert.Equal(1, game.currentLevelIndex);
		Assert.NotSame(first, game.level);
		Assert.Contains("You descend to floor 2.", Play.Log());
		Stairs up;
		// Arriving on floor 2, the player stands on stairs going up, direction -1.
		Assert.True(game.level.stairsByTile.TryGetValue(player.transform.position, out up));
		Assert.Equal(-1, up.direction);

		Play.Do("key Ascend");
		Assert.Equal(0, game.currentLevelIndex);
		Assert.Contains("You ascend to floor 1.", Play.Log());
		Assert.Equal(layout, game.level.TakeSnapshot().discoveredTiles.Length + " " + game.level.levelSeed);
		// Back on floor 1, the player stands on the same down stairs, and the item left there is
		// still in place.
		Assert.Equal(down.transform.position, player.transform.position);
		Assert.Contains(game.level.ItemsAt(mark).GetItems(), item => item.itemIndex == 102);
		Play.NoErrors();
	}

	[Fact]
	public void DeathEndsTheRunAndTheMortuaryListsIt()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		Actor oni = SpawnBeside(0);
		oni.stats.bonusToHit = 1000;
		player.stats.hp.Set(1);
		// Rests at most five times and stops as soon as the player is dead.
		for (int i = 0; i < 5 && !player.status.isDead; i++) Play.Do("key Rest");
		Assert.True(player.status.isDead);
		Assert.Contains("GAME OVER", Play.Screen());
		// After death no saved current game may remain.
		Assert.False(Persistence.IsCurrentGamePresent());

		Play.Do("tap Continue");
		Assert.Equal("Mortuary", EngineHost.SceneName);
		string screen = Play.Screen();
		Assert.Contains("killed on level 1", screen);
		Assert.Contains("Karakasa", screen);
		Play.NoErrors();
	}

	[Fact]
	public void StarvingToDeathEndsTheRun()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		// Alone on the floor: no creature's blow to wait for after the death.
		Level level = Play.Game().level;
		// The actors are copied first, because RemoveActor changes the list being walked.
		foreach (Actor other in new List<Actor>(level.GetActors())) if (other != player) level.RemoveActor(other);
		// No calories and 2 hp, so hunger must kill within three rests.
		player.GetComponent<Hunger>().calories = 0;
		player.stats.hp.Set(2);
		for (int i = 0; i < 3 && !player.status.isDead; i++) Play.Do("key Rest");
		Assert.True(player.status.isDead);
		Assert.Contains("GAME OVER", Play.Screen());

		Play.Do("tap Continue");
		Assert.Contains("starved on level 1", Play.Screen());
		Play.NoErrors();
	}

	[Fact]
	public void ANurikabeGuardsAndCrushesWithoutTheLoopGuard()
	{
		Play.Start("InGameScene");
		Play.Player().status.canDie = false;
		Actor nurikabe = SpawnBeside(17);
		nurikabe.characterProgression.SetLevel(12);
		nurikabe.stats.hp.Set(1);
		// Eight rests with the guarding monster beside the player must not log "infinite loop".
		string debug = Play.DebugLog(() => { for (int i = 0; i < 8; i++) Play.Do("key Rest"); });
		Assert.Contains("Nurikabe stands on guard.", Play.Log());
		Assert.DoesNotContain("infinite loop", debug);
		Play.NoErrors();
	}

	[Fact]
	public void AParalysedMonsterBesideThePlayerRestsThenAttacksAgain()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		player.status.canDie = false;
		Actor monster = SpawnBeside(2);
		monster.stats.bonusToHit = 1000;
		var paralysis = StatusEffectIndex.MakeStatusEffect(Content.StatusEffect("Paralyzed"));
		// Paralysed for 3 turns: the first three rests must leave the player's hp untouched, and
		// the next three must bring a hit.
		paralysis.Init(player, 3);
		monster.GetComponent<ActiveEffects>().AddStatusEffect(paralysis);
		int hp = player.stats.hp.currentValue;
		string debug = Play.DebugLog(() =>
		{
			for (int i = 0; i < 3; i++) Play.Do("key Rest");
			Assert.Equal(hp, player.stats.hp.currentValue);
			for (int i = 0; i < 3; i++) Play.Do("key Rest");
		});
		Assert.True(player.stats.hp.currentValue < hp);
		Assert.DoesNotContain("infinite loop", debug);
		Play.NoErrors();
	}

	[Fact]
	public void AMonstersPowerComesOffCooldownTurnByTurn()
	{
		Play.Start("InGameScene");
		Play.Player().status.canDie = false;
		Actor aobouzu = SpawnBeside(3);
		aobouzu.characterProgression.SetLevel(3);
		Ability screech = aobouzu.actionPool.GetAbilities()[1];
		// Rests until the screech has gone on cooldown, at most five times.
		for (int i = 0; i < 5 && screech.activeCooldown == 0; i++) Play.Do("key Rest");
		Assert.Contains("Aobouzu lets a terrifying screech.", Play.Log());
		int cooldown = screech.activeCooldown;
		Assert.True(cooldown > 1);
		// Each rest lowers the cooldown by one. From 3, for example, the rests must show 2, 1 and
		// then 0.
		for (int left = cooldown - 1; left >= 0; left--)
		{
			Play.Do("key Rest");
			Assert.Equal(left, screech.activeCooldown);
		}
		Play.NoErrors();
	}

	[Fact]
	public void AKiEchoDiesWhenItsLifetimeIsOver()
	{
		Play.Start("InGameScene");
		Level level = Play.Game().level;
		Actor player = Play.Player();
		player.status.canDie = false;
		// Two steps from its foe, a Kannushi calls up an echo between them.
		Vector3 step = Play.FreeTileBesidePlayer() - player.transform.position;
		// Twice the step puts the summoned monster two tiles from the player, in the same
		// direction as the free tile.
		Play.Do("type Console mon 12 " + 2 * step.x + " " + 2 * step.y + " 4");
		Actor echo = null;
		for (int i = 0; i < 3 && echo == null; i++)
		{
			Play.Do("key Rest");
			// The echo is recognised by its brain being a HibikiBrain.
			echo = level.GetActors().Find(actor => actor.brain is HibikiBrain);
		}
		Assert.NotNull(echo);
		string debug = Play.DebugLog(() => { for (int i = 0; i < 8; i++) Play.Do("key Rest"); });
		// The destroyed echo compares equal to null through Unity's ==, and the same reference
		// must be gone from the level's actors.
		Assert.True(echo == null);
		Assert.DoesNotContain(echo, level.GetActors());
		Assert.Contains("Hibiki dies.", Play.Log());
		Assert.DoesNotContain("error", debug);
		Play.NoErrors();
	}

	static bool Floor(Level level, Vector3 at)
	{
		// Out-of-bounds coordinates are rejected before the map is indexed.
		if (at.x < 0 || at.y < 0 || at.x >= level.width || at.y >= level.height) return false;
		TileMetaInfo tile = level.mapLayer[(int)at.y, (int)at.x];
		// Free floor: a walkable tile with no actor, no door and nothing harmful on it.
		return tile != null && tile.traversable && level.ActorAt(at) == null && !level.doorsByTile.ContainsKey(at) && !level.IsHarmful(at);
	}

	/// <summary>Three free floor tiles in a row, in a hallway one tile wide or with floor on both sides.</summary>
	static Vector3[] Row(Level level, bool hallway)
	{
		for (int y = 0; y < level.height; y++)
		{
			for (int x = 0; x < level.width; x++)
			{
				foreach (Vector3 step in new[] { new Vector3(1, 0), new Vector3(0, 1) })
				{
					// Swapping x and y gives the perpendicular direction: (1, 0) gives (0, 1).
					var side = new Vector3(step.y, step.x);
					Vector3[] row = { new Vector3(x, y), new Vector3(x, y) + step, new Vector3(x, y) + step * 2 };
					// With hallway true, neither side of any of the three tiles may be free floor;
					// with false, both sides must be. If no row fits, null is returned and the
					// caller throws.
					if (System.Array.TrueForAll(row, at => Floor(level, at) && Floor(level, at + side) != hallway && Floor(level, at - side) != hallway)) return row;
				}
			}
		}
		return null;
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void TwoMonstersInARowBesideThePlayerAttackItEachTurn(bool hallway)
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		Vector3[] row = Row(game.level, hallway);
		player.SetPosition(row[0]);
		player.stats.hp.SetMax(1000);
		player.stats.hp.Set(1000);
		// Both monsters stand in line with the player, the second behind the first, and neither
		// can miss.
		for (int i = 1; i <= 2; i++) GameObject.Find("World").GetComponent<World>().PlaceMonsterDebug(game, game.level, 2, row[i]).stats.bonusToHit = 1000;
		EngineHost.RunFrame();
		game.level.DirtyVisibility();
		game.level.RefreshVisibility(player.fov);
		// The first rest is not checked. Each of the six after it must cost the player hp.
		Play.Do("key Rest");
		for (int i = 0; i < 6; i++)
		{
			int hp = player.stats.hp.currentValue;
			Play.Do("key Rest");
			Assert.True(player.stats.hp.currentValue < hp, "no blow on turn " + i);
		}
		Play.NoErrors();
	}

	/// <summary>A Nopperabou beside the player smiles on a corpse and is then killed; its summon is left.</summary>
	static Actor SummonWithoutSummoner()
	{
		Play.Start("InGameScene");
		Level level = Play.Game().level;
		Actor player = Play.Player();
		player.status.canDie = false;
		// A corpse beside the player gives the summoner something to raise.
		level.AddItem(ItemIndex.MakeItem(ItemIndex.CORPSES_CATEGORY, Play.FreeTileBesidePlayer()));
		Actor nopperabou = SpawnBeside(20);
		// Rests until a summoned actor exists, at most five times.
		for (int i = 0; i < 5 && !level.GetActors().Exists(actor => actor.status.isSummoned); i++) Play.Do("key Rest");
		Assert.Contains("Nopperabou smiles, and the corpse rises without a face.", Play.Log());
		nopperabou.TakeDamage(null, player, 100);
		EngineHost.RunFrame();
		// Death is allowed again, so the tests that use this summon can let it kill the player.
		player.status.canDie = true;
		return level.GetActors().Find(actor => actor.status.isSummoned);
	}

	[Fact]
	public void ASummonWhoseSummonerDiedKillsAMonsterAfterAContinue()
	{
		SummonWithoutSummoner();
		Play.Do("tap Menu Button");
		Play.Do("tap Save and Quit");
		// After save and quit, New Game on the title continues the saved run.
		Play.Do("tap New Game");
		Level level = Play.Game().level;
		Actor summon = level.GetActors().Find(actor => actor.status.isSummoned);
		Actor monster = SpawnBeside(2);
		Vector3 at = monster.transform.position;
		var died = new List<int>();
		EventManager.StartListeningOneArg("died", index => died.Add((int)index));
		// The summon is passed as the killer. The kill must still raise one "died" event, log the
		// death and leave a corpse.
		monster.TakeDamage(null, summon, 100);
		Assert.Equal(new List<int> { monster.actorIndex }, died);
		Assert.Contains("Chochin Obake dies.", Play.Log());
		Assert.Contains(level.ItemsAt(at).GetItems(), item => item.itemIndex == ItemIndex.CORPSES_CATEGORY);
		Play.NoErrors();
	}

	[Fact]
	public void ASummonWhoseSummonerDiedKillsThePlayerAndTheGameIsOver()
	{
		Actor summon = SummonWithoutSummoner();
		Play.Player().TakeDamage(null, summon, 100);
		// Waits one frame before the game over screen is checked.
		Play.Do("wait 1");
		Assert.Contains("GAME OVER", Play.Screen());
		Play.NoErrors();
	}

	[Fact]
	public void ARunSavedAndQuitGoesOnFromTheTitle()
	{
		string data = Play.Start("InGameScene");
		Actor player = Play.Player();
		Vector3 free = Play.FreeTileBesidePlayer();
		Play.Do(Play.KeyTowards(free - player.transform.position));
		// Position, hp and an item are changed before saving, and each is compared after
		// continuing.
		player.stats.hp.Change(-3);
		int hp = player.stats.hp.currentValue;
		player.GetComponent<Inventory>().AddItem(ItemIndex.MakeItem(103, Vector3.zero));

		Play.Do("tap Menu Button");
		Play.Do("tap Save and Quit");
		Assert.Equal("TitleMenu", EngineHost.SceneName);
		Assert.True(Persistence.IsCurrentGamePresent());
		Assert.Contains("[New Game] CONTINUE", Play.Screen());

		Play.Do("tap New Game");
		Assert.Equal("InGameScene", EngineHost.SceneName);
		Actor restored = Play.Player();
		Assert.Equal(free, restored.transform.position);
		Assert.Equal(hp, restored.stats.hp.currentValue);
		Assert.Contains(restored.GetComponent<Inventory>().GetItems(), item => item.itemIndex == 103);
		Play.NoErrors();
	}

	/// <summary>A free floor tile the player does not see.</summary>
	static Vector3 Unseen(Level level, Actor player)
	{
		// Row-major scan for the first free floor tile outside the player's view.
		for (int y = 0; y < level.height; y++)
		{
			for (int x = 0; x < level.width; x++)
			{
				var at = new Vector3(x, y);
				if (Floor(level, at) && !player.fov.InFov(at)) return at;
			}
		}
		throw new System.InvalidOperationException("the player sees the whole floor");
	}

	[Fact]
	public void ANopperabouThatHasNotLearntItsSmileFightsAndWandersWithoutIt()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		player.status.canDie = false;
		Actor fighter = SpawnBeside(20);
		fighter.stats.bonusToHit = 1000;
		Actor wanderer = GameObject.Find("World").GetComponent<World>().PlaceMonsterDebug(game, game.level, 20, Unseen(game.level, player));
		EngineHost.RunFrame();
		var wandering = new Wandering();
		wandering.Init(wanderer, null);
		((MonsterBrain)wanderer.brain).SetFsmState(wandering, "wandering");
		// The first ability of both Nopperabou is set to level -1. The fighter must still hurt the
		// player within four rests, while the unseen wanderer walks about without raising errors.
		foreach (Actor nopperabou in new[] { fighter, wanderer }) nopperabou.actionPool.GetAbilities()[0].level = -1;
		int hp = player.stats.hp.currentValue;
		for (int i = 0; i < 4; i++) Play.Do("key Rest");
		Assert.True(player.stats.hp.currentValue < hp);
		Play.NoErrors();
	}

	[Fact]
	public void AWandererAtTheEndOfItsPathWithNowhereLeftToGoStaysPut()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Level level = game.level;
		Vector3 at = Unseen(level, Play.Player());
		// Rocks all round it.
		foreach (Vector3 step in SquareGrid.DIRS)
		{
			Vector3 side = at + step;
			if (level.mapLayer[(int)side.y, (int)side.x].traversable) level.AddDecor(DecorIndex.MakeDecor(3, side));
		}
		Actor wanderer = GameObject.Find("World").GetComponent<World>().PlaceMonsterDebug(game, level, 2, at);
		EngineHost.RunFrame();
		// As a save leaves it: its path walked to the end, here.
		var wandering = new Wandering();
		// A one-point path at the monster's own tile, with an index of 1 that is already past its
		// end.
		wandering.LoadFromDictionary(new Dictionary<string, object> { { "wandering_path", new float[,] { { at.x, at.y } } }, { "wandering_index", 1 } });
		((MonsterBrain)wanderer.brain).SetFsmState(wandering, "wandering");
		for (int i = 0; i < 3; i++) Play.Do("key Rest");
		Assert.Equal(at, wanderer.transform.position);
		Play.NoErrors();
	}

	/// <summary>A wall tile with no floor within four tiles of it.</summary>
	static Vector3 DeepRock(Level level)
	{
		for (int y = 0; y < level.height; y++)
		{
			for (int x = 0; x < level.width; x++)
			{
				// Only wall tiles are considered as centres.
				if (level.mapLayer[y, x] == null || !level.mapLayer[y, x].wall) continue;
				bool deep = true;
				// The window of four tiles each way is clamped to the map, so it is at most 9 by
				// 9. One walkable tile anywhere in it rules the wall out.
				for (int ny = Mathf.Max(0, y - 4); ny <= Mathf.Min(level.height - 1, y + 4); ny++)
				{
					for (int nx = Mathf.Max(0, x - 4); nx <= Mathf.Min(level.width - 1, x + 4); nx++)
					{
						if (level.mapLayer[ny, nx] != null && level.mapLayer[ny, nx].traversable) deep = false;
					}
				}
				if (deep) return new Vector3(x, y);
			}
		}
		throw new System.InvalidOperationException("no wall is that thick");
	}

	[Fact]
	public void ACreatureWhosePasswallEndsDeepInRockComesOutOnFloor()
	{
		Play.Start("InGameScene");
		Level level = Play.Game().level;
		Actor monster = SpawnBeside(2);
		var passwall = StatusEffectIndex.MakeStatusEffect(Content.StatusEffect("Passwall"));
		// Passwall for 2 turns, then the monster is moved into the thickest rock. After four rests
		// it must stand on walkable ground.
		passwall.Init(monster, 2);
		monster.GetComponent<ActiveEffects>().AddStatusEffect(passwall);
		monster.SetPosition(DeepRock(level));
		string debug = Play.DebugLog(() => { for (int i = 0; i < 4; i++) Play.Do("key Rest"); });
		Vector3 at = monster.transform.position;
		Assert.True(level.mapLayer[(int)at.y, (int)at.x].traversable);
		Assert.DoesNotContain("failed in", debug);
		Play.NoErrors();
	}

	[Fact]
	public void AnImpaleThePlayerDoesNotSeeStopsBeforeItsVictimAsOneInSight()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Level level = game.level;
		Actor player = Play.Player();
		Vector3[] row = null;
		// Finds the first three free tiles in a row that the player cannot see. If there are none,
		// row stays null and row[0] throws.
		for (int y = 0; y < level.height && row == null; y++)
		{
			for (int x = 0; x < level.width && row == null; x++)
			{
				Vector3[] line = { new Vector3(x, y), new Vector3(x + 1, y), new Vector3(x + 2, y) };
				if (System.Array.TrueForAll(line, at => Floor(level, at) && !player.fov.InFov(at))) row = line;
			}
		}
		World world = GameObject.Find("World").GetComponent<World>();
		Actor oni = world.PlaceMonsterDebug(game, level, 0, row[0]);
		world.PlaceMonsterDebug(game, level, 2, row[2]);
		EngineHost.RunFrame();
		// The trajectory runs from row[1] into row[2], where the second monster stands, so the Oni
		// must end its move on row[1].
		var impale = new Impale(null, null, new Dice(1, 1), 0, null, false, 0f);
		impale.trajectory = new Vector2[] { row[1], row[2] };
		impale.Bind(oni);
		impale.Perform(new List<IAction>(), new GameResult());
		Assert.Equal(row[1], oni.transform.position);
		Play.NoErrors();
	}
}
