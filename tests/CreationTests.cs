/*
 * Tests the flow from the title menu through the intro into character creation, and how it sets up
 * the game mode. CreationWithUnlocked saves a chosen set of unlocked yokai from the title scene,
 * then starts character creation with the data string the first start returned. Taps, typing and
 * waits go through Play.Do, and results are read from the screen text, the scene name and the
 * GameManager found by name.
 */
using UnityEngine;
using Xunit;

public class CreationTests
{
	static GameManager Manager()
	{
		return GameObject.Find("GameManager").GetComponent<GameManager>();
	}

	/// <summary>Saves the yokai with only these unlocked, then opens character creation on them.</summary>
	static void CreationWithUnlocked(params int[] unlocked)
	{
		// The string returned by the first start is handed to the second, so the unlock state
		// saved in between carries into character creation.
		string data = Play.Start("TitleMenu");
		foreach (int index in unlocked) YokaiIndex.yokai[index].state = YokaiEntry.State.Unlocked;
		YokaiIndex.SaveYokaiInfo();
		Play.Start("CharacterCreation", data);
	}

	[Fact]
	public void ANewPlayerSeesTheLegendThenCapturesTheStartersAndASecondStartSkipsTheIntro()
	{
		string data = Play.Start("TitleMenu");
		Play.Do("tap New Game");
		Assert.Equal("Intro", EngineHost.SceneName);
		Assert.Contains("the pale souls of the dead", Play.Screen());
		Play.Do("tap Skip");
		// Waits out the scene change after skipping before the scene name is checked.
		Play.Do("wait 10");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);

		var unlocked = new System.Collections.Generic.List<int>();
		for (int i = 0; i < YokaiIndex.yokai.Length; i++) if (YokaiIndex.yokai[i].state == YokaiEntry.State.Unlocked) unlocked.Add(i);
		// A first run unlocks exactly three yokai. Index 8 is always among them, the first comes
		// from {2, 8, 10} and the last from {15, 21}.
		Assert.Equal(3, unlocked.Count);
		Assert.Contains(8, unlocked);
		Assert.Contains(unlocked[0], new[] { 2, 8, 10 });
		Assert.Contains(unlocked[2], new[] { 15, 21 });
		string screen = Play.Screen();
		// The newline right after the name shows it has no "(locked)" suffix.
		Assert.Contains("] Karakasa\n", screen);
		Assert.Contains("] Oni (locked)", screen);
		Assert.Contains("[Next] NEXT", screen);
		Assert.True(Persistence.IsYokaiInfoPresent());

		// Restarting with the same data, the saved yokai info makes New Game go straight to
		// character creation.
		Play.Start("TitleMenu", data);
		Play.Do("tap New Game");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);
		Assert.Contains("[Next] NEXT", Play.Screen());
		Play.Do("tap Back");
		Assert.Equal("TitleMenu", EngineHost.SceneName);
		Play.NoErrors();
	}

	[Fact]
	public void RenamingDropsWhatNoNameMayHoldAndAnEmptyNameKeepsTheSpecies()
	{
		CreationWithUnlocked(8);
		Play.Do("tap Rename");
		// The '|' and '✿' are dropped from the typed name, leaving "Kasa", while the species name
		// still shows in brackets.
		Play.Do("type \"Name Field\" Ka|sa✿");
		Play.Do("tap OK");
		Assert.Equal("Kasa", YokaiIndex.yokai[8].givenName);
		Assert.Contains("(Karakasa)", Play.Screen());

		Play.Do("tap Rename");
		// A name of only a space falls back to the species name "Karakasa".
		Play.Do("type \"Name Field\" ");
		Play.Do("tap OK");
		Assert.Equal("Karakasa", YokaiIndex.yokai[8].givenName);
		Play.NoErrors();
	}

	[Fact]
	public void HuntIsOfferedOnlyWhileAPlayableYokaiIsLocked()
	{
		var all = new System.Collections.Generic.List<int>();
		// Indexes 0 to 21 except 3. With 3 locked, Hunt is offered and chooses index 3.
		for (int i = 0; i < 22; i++) if (i != 3) all.Add(i);
		CreationWithUnlocked(all.ToArray());
		Play.Do("tap Next");
		Assert.Contains("[Hunt] HUNT", Play.Screen());
		Play.Do("tap Hunt");
		Assert.Equal(GameMode.HUNT, Manager().gameMode.mode);
		Assert.Equal(3, Manager().gameMode.yokaiIndex);

		// With all 22 unlocked, HUNT is not offered, and Endless starts the game scene in endless
		// mode.
		all.Add(3);
		CreationWithUnlocked(all.ToArray());
		Play.Do("tap Next");
		Assert.DoesNotContain("HUNT", Play.Screen());
		Play.Do("tap Endless");
		Assert.Equal("InGameScene", EngineHost.SceneName);
		Assert.Equal(GameMode.ENDLESS, Manager().gameMode.mode);
		Play.NoErrors();
	}

	[Fact]
	public void ANekomataPlayerComesBackAsTheDemonButANekomataMonsterDiesForGood()
	{
		Play.Start("TitleMenu");
		// The player index and mode are set on the manager before the game scene loads, so the
		// player is index 16.
		Manager().playerIndex = 16;
		Manager().gameMode = new GameMode(GameMode.ENDLESS, 0);
		Play.Load("InGameScene");
		EngineHost.Settle(20);
		Actor nekomata = Play.Player();
		Assert.Equal(16, nekomata.yokaiIndex);

		Game game = Play.Game();
		Actor monster = GameObject.Find("World").GetComponent<World>().PlaceMonsterDebug(game, game.level, 16, Play.FreeTileBesidePlayer());
		// Killing a monster of the same index must leave the player object unchanged.
		monster.TakeDamage(null, null, 1000);
		Assert.Same(nekomata, Play.Player());

		// The player's own death brings it back as index 1, alive, with no game over.
		nekomata.TakeDamage(null, null, 1000);
		EngineHost.Settle(5);
		Assert.Equal(1, Play.Player().yokaiIndex);
		Assert.False(Play.Player().status.isDead);
		Assert.DoesNotContain("GAME OVER", Play.Screen());
		Play.NoErrors();
	}
}
