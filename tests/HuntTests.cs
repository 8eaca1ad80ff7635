/*
 * Drives a hunt run with typed commands from the title menu through character creation, makes the
 * player unkillable and walks it down the stairs until currentLevelIndex reaches 9, then carries
 * scrolls onto the tile whose effect pile holds a ScriptHook. One case splits the three scrolls
 * over two visits with a save and quit between them and expects the boss only after the third. The
 * other hands over all three, kills the boss and follows the run through the legend screen, the
 * mortuary and the next character creation.
 */
using UnityEngine;
using Xunit;

public class HuntTests
{
	/// <summary>A hunt chosen in character creation, walked down the stairs to its last floor.</summary>
	static Game HuntToTheLastFloor()
	{
		Play.Start("TitleMenu");
		Play.Do("tap New Game");
		Play.Do("tap Skip");
		Play.Do("wait 10");
		Play.Do("tap Next");
		Play.Do("tap Hunt");
		Game game = Play.Game();
		// Turning canDie off keeps monsters met on the way down from ending the run before the
		// last floor.
		Play.Player().status.canDie = false;
		while (game.currentLevelIndex < 9)
		{
			// Standing on the stairs whose direction is 1 lets Descend take the player one floor
			// down; the loop repeats until index 9.
			Play.Player().SetPosition(game.level.stairsList.Find(stairs => stairs.direction == 1).transform.position);
			Play.Do("key Descend");
		}
		return game;
	}

	/// <summary>Carries that many scrolls onto the summoning circle, from the tile beside it.</summary>
	static void StepOnTheCircle(Game game, int scrolls)
	{
		Actor player = Play.Player();
		for (int i = 0; i < scrolls; i++) player.GetComponent<Inventory>().AddItem(ItemIndex.MakeItem(GameObject.Find("World").GetComponent<World>().scroll, Vector3.zero));
		Vector3 circle = Vector3.zero;
		// If several piles hold a ScriptHook the last one wins; if none does, circle stays at the
		// origin and the final assert fails.
		foreach (EffectPile pile in game.level.GetEffects()) if (pile.GetEffects().Exists(effect => effect is ScriptHook)) circle = new Vector3(pile.x, pile.y);
		// Starting one tile west and refreshing sight first makes the handover happen through an
		// ordinary step right onto the circle.
		player.SetPosition(circle + new Vector3(-1, 0));
		game.level.RefreshVisibility(player.fov);
		Play.Do("key right");
		Assert.Equal(circle, player.transform.position);
	}

	[Fact]
	public void TheCircleTakesTheScrollsAndRaisesNoBossUnderThreeEvenAcrossASavedRun()
	{
		Game game = HuntToTheLastFloor();
		StepOnTheCircle(game, 2);
		// A bossActorIndex of -1 means no boss is raised, even though both scrolls have left the
		// pack.
		Assert.Equal(-1, game.bossActorIndex);
		Assert.Equal(0, Play.Player().GetComponent<Inventory>().Count);
		Assert.Contains("The circle holds 2 of 3 scrolls.", Play.Log());

		Play.Do("tap Menu Button");
		Play.Do("tap Save and Quit");
		// New Game after Save and Quit resumes the saved floor, so the single scroll carried next
		// is the circle's third.
		Play.Do("tap New Game");
		game = Play.Game();
		StepOnTheCircle(game, 1);
		Actor boss = game.level.GetActorByIndex(game.bossActorIndex);
		Assert.Equal(YokaiIndex.GetIndex(GameObject.Find("World").GetComponent<World>().boss), boss.yokaiIndex);
		Assert.NotEqual(Play.Player().transform.position, boss.transform.position);
		Play.NoErrors();
	}

	[Fact]
	public void TheBosssDeathPlaysTheSummoningShowsTheLegendAndTheNextCreationOffersTheHuntedYokai()
	{
		Game game = HuntToTheLastFloor();
		int hunted = game.gameMode.yokaiIndex;
		StepOnTheCircle(game, 3);
		Actor boss = game.level.GetActorByIndex(game.bossActorIndex);
		// These bonuses make the one attack towards the boss enough to kill it.
		Play.Player().stats.bonusToHit = 1000;
		Play.Player().stats.bonusDamage = 1000;
		Play.Do(Play.KeyTowards(boss.transform.position - Play.Player().transform.position));
		Play.Do("wait 10");
		string screen = Play.Screen();
		Assert.Contains(YokaiIndex.yokai[hunted].yokaiName, screen);
		Assert.Contains(YokaiIndex.yokai[hunted].legend.Trim().Split('\n')[0], screen);

		Play.Do("tap To Mortuary");
		Assert.Equal("Mortuary", EngineHost.SceneName);
		Assert.Contains("collected 3 scrolls and survived the summoning ritual!", Play.Screen());
		Play.Do("tap Back");
		Play.Do("tap New Game");
		Play.Do("wait 10");
		Assert.Equal("CharacterCreation", EngineHost.SceneName);
		Assert.Equal(YokaiEntry.State.Unlocked, YokaiIndex.yokai[hunted].state);
		// The hunted yokai must now appear as its own line in the creation list, after a closing
		// bracket.
		Assert.Contains("] " + YokaiIndex.yokai[hunted].yokaiName + "\n", Play.Screen());
		Play.NoErrors();
	}
}
