// The start of the game: builds the first scene (TitleMenu unless another is named), then runs the
// frames and reads one typed command at a time, as a player's taps and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class Program
{
	/// <summary>Game time a command may take to settle (animations, scene loads).</summary>
	const float SETTLE_SECONDS = 20f;

	/// <summary>
	/// HELP is printed for "help" and also by Run for any unknown verb, so this text is the error
	/// message for a mistyped command too.
	/// </summary>
	const string HELP = @"commands:
  tap NAME              tap the object named NAME (a button, a pad key, ...)
  hold NAME SECONDS     press NAME for that long
  flick NAME DIRECTION  flick NAME up, down, left or right (a drawer's item: the drawer)
  type NAME TEXT        type TEXT into the field NAME and submit it (a number sets a slider);
                        quote a NAME with spaces: type ""Name Field"" Hiro
  press BUTTON          hold a button down: up, down, left, right, Rest, Get, Drop, Descend,
                        Ascend, Ability1..Ability5, Cancel, Escape
  release BUTTON        let it go
  key BUTTON            press for one frame, then release
  wait SECONDS          let game time pass
  show                  print the screen
  quit";

	public static int Main(string[] args)
	{
		Scenes.Register();
		// The first argument, if there is one, names the starting scene; the names are those that
		// Scenes.Register registered just above.
		EngineHost.LoadScene(args.Length > 0 ? args[0] : "TitleMenu");
		EngineHost.Settle(SETTLE_SECONDS);
		Console.Write(EngineHost.Render());
		// screen keeps the texts last shown, so that after each command only what differs from it
		// is printed.
		string screen = EngineHost.RenderTexts();

		while (!EngineHost.QuitRequested)
		{
			Console.Write("> ");
			string line = Console.ReadLine();
			// ReadLine gives null at the end of input, which ends the loop as quit does.
			if (line == null) break;
			line = line.Trim();
			if (line.Length == 0) continue;
			if (line == "quit") break;
			if (line == "help")
			{
				Console.WriteLine(HELP);
				continue;
			}
			if (line == "show")
			{
				Console.Write(EngineHost.Render());
				screen = EngineHost.RenderTexts();
				continue;
			}
			// A command that fails prints its error and skips the settle, so screen stays as it
			// was.
			string error = Run(line);
			if (error != null)
			{
				Console.WriteLine(error);
				continue;
			}
			// Game time runs after every successful command, so animations and scene loads finish
			// before the new texts are read.
			EngineHost.Settle(SETTLE_SECONDS);
			string now = EngineHost.RenderTexts();
			PrintChanges(screen, now);
			screen = now;
		}
		return 0;
	}

	/// <summary>Carries out one command; returns an error to print, or null.</summary>
	public static string Run(string line)
	{
		// The verb is the text before the first space, and rest is everything after it, trimmed;
		// "hold Get 1.5" gives verb "hold" and rest "Get 1.5".
		int space = line.IndexOf(' ');
		string verb = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		float seconds;
		switch (verb)
		{
			case "tap":
				return EngineHost.Tap(rest) ? null : "nothing to tap named " + rest;
			case "hold":
			{
				int last = rest.LastIndexOf(' ');
				// The number is taken after the last space, so the name may hold spaces: "Pad Left
				// 2" gives name "Pad Left" and 2 seconds. The invariant culture reads "1.5" with a
				// dot on any machine.
				if (last < 0 || !float.TryParse(rest.Substring(last + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "hold NAME SECONDS";
				string name = rest.Substring(0, last).Trim();
				return EngineHost.Hold(name, seconds) ? null : "nothing to hold named " + name;
			}
			case "flick":
			{
				int last = rest.LastIndexOf(' ');
				Vector2 travel;
				if (last < 0 || !flicks.TryGetValue(rest.Substring(last + 1), out travel)) return "flick NAME up|down|left|right";
				string name = rest.Substring(0, last).Trim();
				return EngineHost.Flick(name, travel) ? null : "nothing to flick named " + name;
			}
			case "type":
			{
				string name, text;
				// A quoted name ends at the next quote: "Name Field" Hiro gives name Name Field
				// and text Hiro. An unquoted name ends at the first space, so the text itself may
				// hold spaces.
				if (rest.StartsWith("\""))
				{
					int close = rest.IndexOf('"', 1);
					if (close < 0) return "type \"NAME\" TEXT";
					name = rest.Substring(1, close - 1);
					text = rest.Substring(close + 1).Trim();
				}
				else
				{
					int gap = rest.IndexOf(' ');
					if (gap < 0) return "type NAME TEXT";
					name = rest.Substring(0, gap);
					text = rest.Substring(gap + 1).Trim();
				}
				return EngineHost.Type(name, text) ? null : "nothing to type into named " + name;
			}
			case "press":
				Press(rest);
				return null;
			case "release":
				Release(rest);
				return null;
			case "key":
				Press(rest);
				// Exactly one frame runs between press and release, so the game sees the button
				// down for one frame.
				EngineHost.RunFrame();
				Release(rest);
				return null;
			case "wait":
				if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) return "wait SECONDS";
				EngineHost.Wait(seconds);
				return null;
			default:
				return HELP;
		}
	}

	/// <summary>A flick's travel on the screen, well past what a flick needs.</summary>
	static readonly Dictionary<string, Vector2> flicks = new Dictionary<string, Vector2>
	{
		{ "up", new Vector2(0, 100) },
		{ "down", new Vector2(0, -100) },
		{ "right", new Vector2(100, 0) },
		{ "left", new Vector2(-100, 0) },
	};

	/// <summary>
	/// Maps each direction word to an input axis and its value. Press sets that axis and Release
	/// sets it back to 0, while every other button name goes to EngineHost.Press and
	/// EngineHost.Release as it stands.
	/// </summary>
	static readonly Dictionary<string, KeyValuePair<string, float>> axes = new Dictionary<string, KeyValuePair<string, float>>
	{
		{ "up", new KeyValuePair<string, float>("Vertical", 1) },
		{ "down", new KeyValuePair<string, float>("Vertical", -1) },
		{ "right", new KeyValuePair<string, float>("Horizontal", 1) },
		{ "left", new KeyValuePair<string, float>("Horizontal", -1) },
	};

	public static void Press(string button)
	{
		KeyValuePair<string, float> axis;
		if (axes.TryGetValue(button, out axis)) EngineHost.SetAxis(axis.Key, axis.Value);
		else EngineHost.Press(button);
	}

	public static void Release(string button)
	{
		KeyValuePair<string, float> axis;
		if (axes.TryGetValue(button, out axis)) EngineHost.SetAxis(axis.Key, 0);
		else EngineHost.Release(button);
	}

	/// <summary>A new scene is printed whole; otherwise the texts that are new on the screen.</summary>
	static void PrintChanges(string before, string after)
	{
		string[] old = before.Split('\n');
		string[] now = after.Split('\n');
		// The whole screen is printed whenever the first line of the texts differs.
		if (old[0] != now[0])
		{
			Console.Write(EngineHost.Render());
			return;
		}
		// Lines are matched by content, not by place, so a line that only moved is not printed
		// again. A new line equal to any old line is not printed either, and blank lines are
		// skipped.
		var seen = new HashSet<string>(old);
		foreach (string line in now)
		{
			if (line.Trim().Length > 0 && !seen.Contains(line)) Console.WriteLine(line);
		}
	}
}
