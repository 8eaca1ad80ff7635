/*
 * Drives whole game scenes against a local score server and reads the rendered screen to check how
 * posted scores come back as rankings and per-yokai records. Serve starts the server on a free
 * port and sets GAME_HOSTS so the game's requests reach it, which must happen before Play.Start.
 * Post seeds records the way a finished run would.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RankingTests
{
	/// <summary>The score server's stand-in on a free port, both hosts the code names sent to it.</summary>
	static RankingServer Serve(out string address)
	{
		// Binding to port 0 lets the system pick a free port, which is released again so
		// RankingServer can take it.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		address = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_HOSTS", "scores.example=" + address + ",ranking.example=" + address);
		return new RankingServer(address + "/");
	}

	/// <summary>Scores sent as a finished run sends them: yokai index, name, score.</summary>
	static async Task Post(string address, params string[][] records)
	{
		foreach (string[] record in records)
		{
			var form = new Dictionary<string, string> { { "yid", record[0] }, { "name", record[1] }, { "score", record[2] } };
			// Posts are awaited one at a time, so records reach the server in the order given.
			await new HttpClient().PostAsync(address + "/add_record.php", new FormUrlEncodedContent(form));
		}
	}

	[Fact]
	public void AnEndingsScoreComesBackInTheRankingsAndTheYokaisRecords()
	{
		string address;
		RankingServer server = Serve(out address);
		Play.Start("InGameScene");
		// The score is set before giving up so that the ending sends 120.
		Play.Player().GetComponent<PlayerBrain>().score = 120;
		Play.Do("tap Menu Button");
		Play.Do("tap Give Up");
		Play.Do("tap Continue");

		Play.Do("tap Ranking Tab");
		foreach (string tab in new[] { "Daily Tab", "Weekly Tab", "All Time Tab" })
		{
			Play.Do("tap " + tab);
			// Removing carriage returns lets the same expected text match whatever line endings
			// the screen uses.
			Assert.Contains("1\nKarakasa\n    120 points", Play.Screen().Replace("\r", ""));
		}
		Play.Do("tap Records Tab");
		Assert.Contains("1\nKarakasa\n    120 points", Play.Screen().Replace("\r", ""));

		// With the server gone, the ranking tab must fall back to its empty text and Retry must
		// still reload the game scene.
		server.Stop();
		Play.Do("tap Ranking Tab");
		Assert.Contains("NOTHING HERE YET", Play.Screen());
		Play.Do("tap Retry");
		Assert.Equal("InGameScene", EngineHost.SceneName);
		Play.NoErrors();
	}

	[Fact]
	public async Task TheRepliedLinesBecomeNumberedRecordsBestFirst()
	{
		string address;
		RankingServer server = Serve(out address);
		// The lower score is posted first, so the numbered order on screen must come from sorting
		// by score.
		await Post(address, new[] { "2", "Ry|", "40" }, new[] { "0", "Oni", "300" });
		Play.Start("Mortuary");
		Play.Do("tap Ranking Tab");
		Assert.Contains("1\nOni\n    300 points\n2\nRyō\n    40 points", Play.Screen().Replace("\r", ""));
		server.Stop();
		Play.NoErrors();
	}

	[Fact]
	public async Task AYokaisRecordsAreItsOwnAlsoWhenAnotherWasPickedJustBefore()
	{
		string address;
		RankingServer server = Serve(out address);
		await Post(address, new[] { "0", "Oni", "300" }, new[] { "2", "Lantern", "50" });
		// The returned data is passed to the second Play.Start, so the unlocks saved at 84 are
		// still there after the restart.
		string data = Play.Start("TitleMenu");
		YokaiIndex.yokai[0].state = YokaiEntry.State.Unlocked;
		YokaiIndex.yokai[2].state = YokaiEntry.State.Unlocked;
		YokaiIndex.SaveYokaiInfo();
		Play.Start("Mortuary", data);
		Play.Do("tap Records Tab");
		// The Chochin Obake, then the Oni before the first list has come.
		Assert.Null(Program.Run("tap Yokai(Clone)#2"));
		Assert.Null(Program.Run("tap Yokai(Clone)#1"));
		// Settling lets both replies arrive, and the screen must show only the Oni's list, not the
		// earlier Chochin Obake reply.
		EngineHost.Settle(20);
		string screen = Play.Screen().Replace("\r", "");
		Assert.Contains("1\nOni\n    300 points", screen);
		Assert.DoesNotContain("Lantern", screen);
		server.Stop();
		Play.NoErrors();
	}
}
