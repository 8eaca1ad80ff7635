/*
 * Starts the title menu, sometimes a second time with the saved data returned by the first start,
 * to check what survives a restart. It covers the new-game offer, option values, save deletion and
 * quitting.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
	[Fact]
	public void AReturningPlayerWithNoGameUnderWayIsOfferedANewGame()
	{
		string data = Play.Start("TitleMenu");
		Assert.Contains("[New Game] NEW GAME", Play.Screen());
		Assert.Contains("(c)2017", Play.Screen());

		// Saved yokai info alone still leaves the title offering a new game.
		YokaiIndex.SaveYokaiInfo();
		Play.Start("TitleMenu", data);
		Assert.Contains("[New Game] NEW GAME", Play.Screen());
		Play.NoErrors();
	}

	[Fact]
	public void OptionsAreKeptAcrossARestartAndResetDeletesTheSaves()
	{
		string data = Play.Start("TitleMenu");
		Play.Do("tap Options");
		Play.Do("type \"Music Volume\" 5");
		Play.Do("tap Pad Left");
		Play.Do("tap Options OK");

		// Restarting with the same data shows the changed music volume kept, the untouched sound
		// volume still at 10, and Pad Right greyed after Pad Left was chosen.
		Play.Start("TitleMenu", data);
		Play.Do("tap Options");
		string screen = Play.Screen();
		Assert.Contains("[Music Volume] 5 of 10", screen);
		Assert.Contains("[Sound Volume] 10 of 10", screen);
		Assert.Contains("[Pad Right] PAD RIGHT (greyed)", screen);

		YokaiIndex.SaveYokaiInfo();
		Assert.True(Persistence.IsYokaiInfoPresent());
		Play.Do("tap Reset Data");
		Assert.False(Persistence.IsYokaiInfoPresent());
		Play.NoErrors();
	}

	[Fact]
	public void ExitQuitsTheProgram()
	{
		Play.Start("TitleMenu");
		Play.Do("tap Exit");
		Assert.True(EngineHost.QuitRequested);
	}
}
