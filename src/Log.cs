using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message log's store, saved with the game. A "log" event's message names its blanks with
/// tokens that start with an underscore (they may end in punctuation, as "_starving!"); each token
/// given as a key is replaced by its value. A value "a|b" is a verb in two persons: the first when
/// the subject is the player, the second otherwise. A message equal to the one before it is
/// counted instead of repeated.
/// </summary>
[Serializable]
public class Log
{
	public enum LogType { FEELINGS }

	[Serializable]
	public class Message
	{
		public string text;
		public int count;

		public Message(string text) {
			this.text = text;
			this.count = 1;
		}
	}

	/// <summary>
	/// The oldest messages are dropped beyond this.
	/// </summary>
	public const int MAX_MESSAGES = 100;

	public List<Message> messages = new List<Message>();

	[NonSerialized]
	private Message last;

	public void AddMessage(Dictionary<string, object> dict) {
		string text = Compose(dict);
		if (last != null && last.text == text) {
			last.count++;
			return;
		}
		last = new Message(text);
		messages.Add(last);
		if (messages.Count > MAX_MESSAGES) {
			messages.RemoveAt(0);
		}
	}

	/// <summary>
	/// After loading, repeats are counted against the newest saved message again.
	/// </summary>
	public void Restore() {
		last = messages.Count > 0 ? messages[messages.Count - 1] : null;
	}

	private static string Compose(Dictionary<string, object> dict) {
		string text = (string)dict["message"];
		object subject;
		bool byPlayer = dict.TryGetValue("_subject", out subject) && PlayerBrain.PLAYER_NAME.Equals(subject as string, StringComparison.OrdinalIgnoreCase);

		List<string> tokens = new List<string>();
		foreach (string key in dict.Keys) {
			if (key.StartsWith("_")) {
				tokens.Add(key);
			}
		}
		// Longer tokens first, so "_verb2" is not taken for "_verb" followed by "2".
		tokens.Sort((a, b) => b.Length.CompareTo(a.Length));
		foreach (string token in tokens) {
			string value = dict[token] == null ? string.Empty : dict[token].ToString();
			int bar = value.IndexOf('|');
			if (bar >= 0) {
				value = byPlayer ? value.Substring(0, bar) : value.Substring(bar + 1);
			}
			text = text.Replace(token, value);
		}
		return text.Length > 0 ? char.ToUpper(text[0]) + text.Substring(1) : text;
	}
}
