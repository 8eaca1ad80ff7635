using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the strings of the chosen language (Persistence.LANGUAGE) from Resources/Languages, one
/// "key=value" per line ("\n" in a value is a line break; lines starting with # are comments), and
/// answers lookups by key. Persistent; scenes wait for GetIsReady before they localize.
/// </summary>
public class LocalizationManager : MonoBehaviour
{
	public const string ENGLISH = "english";
	private const string FOLDER = "Languages/";

	public static LocalizationManager instance;

	private Dictionary<string, string> localizedText;
	private bool isReady;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		Persistence.LoadSettings();
		LoadLocalizedText(Persistence.LANGUAGE);
	}

	/// <summary>
	/// A language without a file falls back to English.
	/// </summary>
	public void LoadLocalizedText(string language) {
		isReady = false;
		localizedText = new Dictionary<string, string>();
		TextAsset file = Resources.Load(FOLDER + language) as TextAsset;
		if (file == null) {
			Debug.LogWarning("no language file for " + language);
			file = Resources.Load(FOLDER + ENGLISH) as TextAsset;
		}
		foreach (string line in file.text.Split('\n')) {
			string entry = line.TrimEnd('\r');
			int separator = entry.IndexOf('=');
			if (entry.StartsWith("#") || separator <= 0) {
				continue;
			}
			localizedText[entry.Substring(0, separator).Trim()] = entry.Substring(separator + 1).Trim().Replace("\\n", "\n");
		}
		isReady = true;
	}

	public bool GetIsReady() {
		return isReady;
	}

	/// <summary>
	/// An unknown key is returned as it is, so a missing string shows where it is missing.
	/// </summary>
	public string GetLocalizedValue(string key) {
		string value;
		return localizedText.TryGetValue(key, out value) ? value : key;
	}
}
