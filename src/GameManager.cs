/*
 * Holds the chosen game mode and player choices in one GameManager that lives across scene loads.
 * Awake keeps the first instance and destroys any later duplicate. It sizes the orthographic main
 * camera at startup and on each resolution change so that at least the full width of a 5:3 view
 * always shows. CapturedYokai decides which yokai to offer: three starting ones when nothing is
 * captured, otherwise only the captured one, which it also marks unlocked.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class GameMode
{
	/// <summary>
	/// Codes stored in GameMode.mode; HUNT is 0, so a mode left at its default value means hunt.
	/// </summary>
	public static int ENDLESS = 1;
	public static int TUTORIAL = 2;
	public static int HUNT = 0;

	public int mode;
	public int yokaiIndex;
	public int[] placedScrolls;
	public int slottedScrolls;

	public GameMode(int mode, int yokaiIndex)
	{
		this.mode = mode;
		this.yokaiIndex = yokaiIndex;

		// Always three scroll slots, all starting at 0, with no scroll slotted.
		placedScrolls = new int[3];
		slottedScrolls = 0;
	}
}

public class GameManager : MonoBehaviour
{
	public int playerIndex;
	public string playerName;
	public bool showDebugInfo = false;
	public int capturedYokai;
	public GameMode gameMode;

	// Singleton
	static GameManager instance;

	void Awake()
	{
		if (instance == null) {
			instance = this;

			AdjustResolution(new Vector2(Screen.width, Screen.height));
		} else {
			// A duplicate still sizes the current scene's main camera before destroying itself,
			// because the surviving instance's Awake does not run again.
			AdjustResolution(new Vector2(Screen.width, Screen.height));

			DestroyObject(gameObject);
			return;
		}

		// Keeps the device screen from dimming or sleeping; only the surviving instance sets this.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		DontDestroyOnLoad(gameObject);

		// Only the surviving instance subscribes, so each resolution change resizes the camera
		// once.
		DeviceChange.OnResolutionChange += AdjustResolution;
	}
	
	public void AdjustResolution(Vector2 resolution)
	{
		if (showDebugInfo)
			Debug.Log("AdjustResolution " + resolution);

		float aspectRatio = resolution.x / resolution.y;

		// Screens narrower than 5:3 get a taller view to keep the width at 25 units. For example,
		// at 4:3 the aspect is 1.333 and the size is 15 × 1.25 / 2 = 9.375, so the width is 18.75
		// × 1.333 = 25. At 5:3 or wider, the size is 7.5, giving a height of 15.
		if (Mathf.Abs(aspectRatio - (5f/3f)) > Mathf.Epsilon && aspectRatio < 5f/3f) {
			Camera.main.orthographicSize = 15f * ((5f/3f) / aspectRatio) / 2f; 
		} else {
			Camera.main.orthographicSize = 7.5f; 
		}
	}

	public List<int> CapturedYokai()
	{
		// A value of -1 means nothing was captured; YokaiIndex then picks three starting yokai.
		if (capturedYokai == -1)
			return YokaiIndex.SelectStartingYokai(3);
		else {
			YokaiIndex.yokai[capturedYokai].state = YokaiEntry.State.Unlocked;
			List<int> list = new List<int>();
			list.Add(capturedYokai);
			return list;
		}
	}
}
