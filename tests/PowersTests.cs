/*
 * Checks the player's powers: points earned from level-ups, spending them in the Powers panel, a
 * save and quit keeping them, a Baku's Dream Fuel on a sleeper, a powers panel shown for another
 * actor, the ability pad moved to the left and a silenced ability. Helpers read the ability list
 * through actionPool and the unspent points from the PlayerBrain, so cases compare whole arrays of
 * power levels before and after.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PowersTests
{
	static Ability Power(int index)
	{
		return Play.Player().actionPool.GetAbilities()[index];
	}

	static PlayerBrain Brain()
	{
		return (PlayerBrain)Play.Player().brain;
	}

	static void LevelUp(int level)
	{
		// The console spawns a monster at offset -1 0, and moving left into it attacks it, which
		// must bring the player to the given level.
		Play.Do("type Console mon 5 -1 0");
		Play.Do("key left");
		Assert.Equal(level, Play.Player().characterProgression.level);
	}

	static int[] Levels()
	{
		return System.Array.ConvertAll(Play.Player().actionPool.GetAbilities(), power => power.level);
	}

	[Fact]
	public void LevelUpsGivePointsAndChangeNoPowerTillThePanelSpendsOneAndASavedRunKeepsThem()
	{
		Play.Start("InGameScene");
		int[] levels = Levels();
		// By level 3 a monster's mind would have raised a power by itself.
		for (int level = 1; level <= 3; level++) LevelUp(level);
		Assert.Contains("New ability points!", Play.Screen());
		// Level-ups only add points: three levels give three points and no power changes.
		Assert.Equal(levels, Levels());
		Assert.Equal(3, Brain().points);

		Play.Do("tap Menu Button");
		Play.Do("tap Powers");
		Assert.Contains("Ability points to spend: 3", Play.Screen());
		// Umbrella Shape's first level waits for level 5: the point stays.
		Play.Do("tap Pip 1#3");
		// The second pip of the first power costs one point, so its level rises by one and points
		// drop from 3 to 2.
		Play.Do("tap Pip 2#1");
		levels[0]++;
		Assert.Equal(levels, Levels());
		Assert.Equal(2, Brain().points);
		Assert.Contains("LEVEL 2 OF 4", Play.Screen());

		Play.Do("tap Close Powers");
		Play.Do("tap Save and Quit");
		// New Game resumes the saved run, which must keep both levels and unspent points.
		Play.Do("tap New Game");
		Assert.Equal(levels, Levels());
		Assert.Equal(2, Brain().points);
		Assert.Contains("New ability points!", Play.Screen());
		Play.NoErrors();
	}

	[Fact]
	public void ABakusDreamFuelAboveItsFirstLevelFeedsOnASleeperAndProlongsItsSleep()
	{
		Play.Start("TitleMenu");
		var manager = GameObject.Find("GameManager").GetComponent<GameManager>();
		// Setting the manager before InGameScene loads makes the run start as player 10 in endless
		// mode.
		manager.playerIndex = 10;
		manager.gameMode = new GameMode(GameMode.ENDLESS, 0);
		Play.Load("InGameScene");
		EngineHost.Settle(20);
		Actor baku = Play.Player();
		Play.Do("type Console abi 0 1");
		Vector3 beside = Play.FreeTileBesidePlayer() - baku.transform.position;
		string offset = beside.x + " " + beside.y;
		Play.Do("type Console mon 2 " + offset);
		Play.Do("type Console sef " + offset + " 4 9");
		Actor sleeper = Play.Game().level.ActorAt(baku.transform.position + beside);
		// The sleeper's Sleep effect is kept so its duration can be compared after the ability.
		var sleep = sleeper.GetComponent<ActiveEffects>().GetStatusEffect(StatusEffectIndex.GetIndex(Content.StatusEffect("Sleep")));
		int turns = sleep.duration;
		int calories = baku.GetComponent<Hunger>().calories;

		Play.Do("key Ability1");
		Assert.Contains("You feast on dreams that taste like mellow and ", Play.Log());
		// Feeding must raise both the baku's calories and the sleeper's remaining sleep.
		Assert.True(baku.GetComponent<Hunger>().calories > calories);
		Assert.True(sleep.duration > turns);
		Play.NoErrors();
	}

	[Fact]
	public void CreationsPowersOnlyShow()
	{
		Play.Start("InGameScene");
		Brain().points = 1;
		Play.Player().characterProgression.level = 1;
		Actor actor = Object.Instantiate(YokaiIndex.yokai[0].prefab).GetComponent<Actor>();
		// The actor is kept inactive so it never acts; it is shown with 0 points.
		actor.gameObject.SetActive(false);
		EventManager.TriggerEvent("show powers", new Dictionary<string, object> { { "actor", actor }, { "points", 0 } });
		Assert.Contains("Breathe Fire", Play.Screen());
		// Tapping a pip in this panel must change nothing: the player's first power stays at 0 and
		// its point stays unspent.
		Play.Do("tap Pip 2#1");
		Assert.Equal(0, Power(0).level);
		Assert.Equal(1, Brain().points);
		Play.NoErrors();
	}

	[Fact]
	public void APowerStillStartsAfterThePadChangesSides()
	{
		Play.Start("InGameScene");
		Play.Do("tap Menu Button");
		Play.Do("tap Options");
		Play.Do("tap Pad Left");
		Play.Do("tap Options OK");
		Play.Do("tap Close Menu");
		Play.Do("key Ability1");
		Assert.Contains("[Confirm Target]", Play.Screen());
		Play.NoErrors();
	}

	[Fact]
	public void ASilencedPlayersPowerIsRefusedAndTakesNoTurn()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		Play.Do("type Console sef 0 0 3 5");
		var turns = player.gameObject.AddComponent<TurnCounter>();
		// The executor rescans its components so the new TurnCounter is counted.
		player.turnExecutor.ScanComponentsImmediately();
		Play.Do("key Ability1");
		Assert.Contains("You can't use abilities now.", Play.Log());
		Assert.Equal(0, turns.turns);
		// A refused power neither takes a turn nor starts its cooldown.
		Assert.Equal(0, Power(0).activeCooldown);
		Play.NoErrors();
	}
}
