/*
 * Saves and loads the current game, the yokai list and the stats as BinaryFormatter files under
 * Application.persistentDataPath. It keeps the D-pad side, language and sound volumes in
 * PlayerPrefs. The small vector classes hold coordinates as plain serializable fields. Public
 * wrappers pair one file name with the shared SaveThing and LoadThing helpers.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Vector2is
{
    public int x;
    public int y;

    public Vector2is(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
}

[System.Serializable]
public class Vector3s
{
    public float x;
    public float y;
    public float z;

    /// <summary>
    /// Copies the components so a Vector3 can travel in serialized data; ToVector3 rebuilds it.
    /// </summary>
    public Vector3s(Vector3 v)
    {
        this.x = v.x;
        this.y = v.y;
        this.z = v.z;
    }

    public Vector3 ToVector3()
    {
        return new Vector3(this.x, this.y, this.z);
    }
}

public class Persistence
{
    /// <summary>
    /// Each name starts with a slash so it can be appended straight to persistentDataPath.
    /// </summary>
    private const string CURRENT_GAME_FILE_NAME = "/current_game.blob";
    private const string YOKAI_FILE_NAME = "/yokai.blob";
    private const string STATS_FILE_NAME = "/stats.blob";

    public const int DPAD_LEFT = 0;
    public const int DPAD_RIGHT = 1;

    public static int DPAD = DPAD_RIGHT;
    public static string LANGUAGE;

    /// <summary>
    /// Takes the bare file name and adds the data path itself, unlike SaveThing and LoadThing,
    /// which expect the full path.
    /// </summary>
    private static bool IsThingPresent(string name)
    {
        return File.Exists(Application.persistentDataPath + name);
    }

    public static bool IsCurrentGamePresent()
    {
        return IsThingPresent(CURRENT_GAME_FILE_NAME);
    }

    public static bool IsYokaiInfoPresent()
    {
        return IsThingPresent(YOKAI_FILE_NAME);
    }

    private static void DeleteThing(string thing)
    {
        if (IsThingPresent(thing))
        {
            File.Delete(Application.persistentDataPath + thing);
        }
    }

    public static void DeleteCurrentGame()
    {
        DeleteThing(CURRENT_GAME_FILE_NAME);
    }

    public static void DeleteYokaiInfo()
    {
        DeleteThing(YOKAI_FILE_NAME);
    }

    private static void SaveThing(object thing, string filename)
    {
        var formatter = new BinaryFormatter();
        // File.Create replaces any existing file, so each save overwrites the previous one.
        FileStream file = File.Create(filename);
        formatter.Serialize(file, thing);
        file.Close();
    }

    /// <summary>
    /// Returns null when the file does not exist, and callers decide what null means.
    /// </summary>
    private static object LoadThing(string filename)
    {
        object thing = null;
        if (File.Exists(filename))
        {
            var formatter = new BinaryFormatter();
            using (FileStream file = File.Open(filename, FileMode.Open))
            {
                thing = formatter.Deserialize(file);
            }
        }
        return thing;
    }

    public static void Save(Game.Snapshot snapshot)
    {
        SaveThing(snapshot, Application.persistentDataPath + CURRENT_GAME_FILE_NAME);
    }
        
    public static Game.Snapshot LoadCurrentGame()
    {
        return (Game.Snapshot)LoadThing(Application.persistentDataPath + CURRENT_GAME_FILE_NAME);
    }

    /// <summary>
    /// Unlike the other loaders, this one never returns null: a missing stats file yields new Stats
    /// with its lists initialised.
    /// </summary>
    public static Stats LoadStats()
    {
        var stats = (Stats) LoadThing(Application.persistentDataPath + STATS_FILE_NAME);
        if (stats == null)
        { // we have no save, so create stats and initialize lists
            stats = new Stats();
            stats.InitLists();
        }
        return stats;
    }

    public static void SaveStats(Stats stats)
    {
        SaveThing(stats, Application.persistentDataPath + STATS_FILE_NAME);
    }

    public static void DeleteStats()
    {
        DeleteThing(STATS_FILE_NAME);
    }

    public static List<YokaiEntry.Snapshot> LoadYokaiInfo()
    {
        return (List<YokaiEntry.Snapshot>)LoadThing(Application.persistentDataPath + YOKAI_FILE_NAME);
    }

    public static void SaveYokaiInfo(List<YokaiEntry.Snapshot> snapshots)
    {
        SaveThing(snapshots, Application.persistentDataPath + YOKAI_FILE_NAME);
    }

    public static void LoadSettings()
    {
        // The defaults apply when a key was never saved: the D-pad on the right and the English
        // language.
        DPAD = PlayerPrefs.GetInt("dpad", DPAD_RIGHT);
		LANGUAGE = PlayerPrefs.GetString("language", LocalizationManager.ENGLISH);
    }

    public static void LoadSoundSettings()
    {
        // Both volumes default to 0 when nothing was saved.
        SoundManager.instance.BgmVolume = PlayerPrefs.GetFloat("bgm", 0);
        SoundManager.instance.SfxVolume = PlayerPrefs.GetFloat("sfx", 0);
    }

    public static void SaveSettings()
    {
        // Without a SoundManager, the stored volumes are left as they were; PlayerPrefs.Save then
        // writes all keys to disk.
        if (SoundManager.instance != null)
        {
            PlayerPrefs.SetFloat("bgm", SoundManager.instance.BgmVolume);
            PlayerPrefs.SetFloat("sfx", SoundManager.instance.SfxVolume);
        }
        PlayerPrefs.SetInt("dpad", DPAD);
        PlayerPrefs.SetString("language", LANGUAGE);
        PlayerPrefs.Save();
    }
}
