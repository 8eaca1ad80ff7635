// Stand-in for the game's score server, which can't be had. A small HTTP server on this machine:
// a POST to .../add_record.php (form fields yid, name, score) keeps a record, in memory until the
// server stops; a GET of .../records.php?type=daily|weekly|all_time answers the records of the last
// day, the last seven days or all time, and &yid=N only that yokai's, one "yid,name,score" line
// each, best first.
// Start: dotnet run --project stubs/RankingServer [http://127.0.0.1:8765/]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class RankingServer
{
	class Entry
	{
		public int yid;
		public string name;
		public int score;
		public DateTime posted;
	}

	readonly List<Entry> records = new List<Entry>();
	readonly HttpListener listener = new HttpListener();

	public RankingServer(string prefix)
	{
		listener.Prefixes.Add(prefix);
		listener.Start();
		Task.Run(Serve);
	}

	public void Stop()
	{
		listener.Close();
	}

	static void Main(string[] args)
	{
		string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8765/";
		new RankingServer(prefix);
		Console.WriteLine("Ranking stand-in at " + prefix + " (Ctrl+C stops it)");
		Thread.Sleep(Timeout.Infinite);
	}

	async Task Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = await listener.GetContextAsync();
			}
			catch (Exception)
			{
				return; // stopped
			}
			Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string file = request.Url.Segments.Last();
		string type = request.QueryString["type"];
		string body = "";
		int status = 200;
		if (file == "add_record.php" && request.HttpMethod == "POST")
		{
			var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
			int yid, score;
			if (int.TryParse(form["yid"], out yid) && int.TryParse(form["score"], out score) && form["name"] != null)
			{
				// The separators of the lists can't be part of a name.
				string name = form["name"].Replace(",", "").Replace("\n", "").Replace("\r", "");
				records.Add(new Entry { yid = yid, name = name, score = score, posted = DateTime.UtcNow });
			}
			else
			{
				status = 400;
			}
		}
		else if (file == "records.php" && (type == "daily" || type == "weekly" || type == "all_time"))
		{
			string yid = request.QueryString["yid"];
			TimeSpan age = type == "daily" ? TimeSpan.FromDays(1) : type == "weekly" ? TimeSpan.FromDays(7) : TimeSpan.MaxValue;
			foreach (Entry entry in records.OrderByDescending(e => e.score))
			{
				if (DateTime.UtcNow - entry.posted <= age && (yid == null || yid == entry.yid.ToString()))
				{
					body += entry.yid + "," + entry.name + "," + entry.score + "\n";
				}
			}
		}
		else
		{
			status = 404;
		}
		context.Response.StatusCode = status;
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
