// Runs the game the way the host does, for the tests: a fresh data folder, the host's scenes, and
// the player's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>Starts the program afresh at a scene, with an empty data folder unless one is given.</summary>
	public static string Start(string scene, string dataDir = null)
	{
		if (dataDir == null) dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		EngineHost.Reset();
		Scenes.Register();
		EngineHost.LoadScene(scene);
		EngineHost.Settle(20);
		return dataDir;
	}

	/// <summary>A typed command, as the host reads it, then the frames it takes.</summary>
	public static void Do(string command)
	{
		string error = Program.Run(command);
		Assert.True(error == null, command + ": " + error);
		EngineHost.Settle(20);
	}

	public static string Screen()
	{
		return EngineHost.Render();
	}

	public static void NoErrors()
	{
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
