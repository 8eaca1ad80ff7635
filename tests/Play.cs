// Runs the game the way the host does, for the tests: a fresh data folder, the host's scenes, and
// the player's commands.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	/// <summary>
	/// Starts the program afresh at a scene, with an empty data folder unless one is given. The
	/// first floor is made from a fixed seed, so a test plays the same game each time.
	/// </summary>
	public static string Start(string scene, string dataDir = null, GameMode mode = null)
	{
		if (dataDir == null) dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		EngineHost.Reset();
		Scenes.Register();
		Load(scene);
		if (mode != null) GameObject.Find("GameManager").GetComponent<GameManager>().gameMode = mode;
		EngineHost.Settle(20);
		return dataDir;
	}

	/// <summary>Loads a scene in the running program; the first floor it makes comes from the fixed seed.</summary>
	public static void Load(string scene)
	{
		EngineHost.LoadScene(scene);
		GameObject world = GameObject.Find("World");
		if (world != null) world.GetComponent<World>().specifiedSeed = 20261213;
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

	public static Game Game()
	{
		return (Game)UnityEngine.Object.FindObjectOfType(typeof(Game));
	}

	public static Actor Player()
	{
		return Game().playerMonster;
	}

	/// <summary>A free floor tile beside the player, or the player's own tile when there is none.</summary>
	public static Vector3 FreeTileBesidePlayer()
	{
		Level level = Game().level;
		Vector3 p = Player().transform.position;
		foreach (Vector3 step in new[] { new Vector3(1, 0), new Vector3(-1, 0), new Vector3(0, 1), new Vector3(0, -1) })
		{
			TileMetaInfo tile = level.mapLayer[(int)(p.y + step.y), (int)(p.x + step.x)];
			if (tile != null && tile.traversable && level.ActorAt(p + step) == null && level.EffectsAt(p + step) == null && !level.doorsByTile.ContainsKey(p + step)) return p + step;
		}
		return p;
	}

	/// <summary>The command that walks the player by one step.</summary>
	public static string KeyTowards(Vector3 step)
	{
		return step.x > 0 ? "key right" : step.x < 0 ? "key left" : step.y > 0 ? "key up" : "key down";
	}

	public static string Log()
	{
		var lines = new System.Text.StringBuilder();
		foreach (Log.Message message in Game().messageLog.log.messages) lines.AppendLine(message.text);
		return lines.ToString();
	}

	/// <summary>What the game writes to the debug log (stderr) while the commands are played.</summary>
	public static string DebugLog(System.Action play)
	{
		var debug = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(debug);
		try { play(); }
		finally { Console.SetError(stderr); }
		return debug.ToString();
	}

	public static void NoErrors()
	{
		Assert.True(EngineHost.Errors.Count == 0, string.Join("\n", EngineHost.Errors));
	}
}
