// The game's prefabs (the engine's assets), built once in code: yokai, items, status effects and
// the registries that list them. Art is a placeholder sprite whose glyph the screen prints; sound
// is a placeholder clip.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Content
{
	static bool built;

	public static GameObject deviceManager;
	public static AudioClip clickSfx;

	/// <summary>Sprites by glyph: one placeholder per character drawn on the map.</summary>
	static readonly Dictionary<char, Sprite> sprites = new Dictionary<char, Sprite>();

	public static Sprite Glyph(char glyph)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(glyph, out sprite))
		{
			sprite = EngineHost.Sprite("glyph " + glyph, glyph);
			sprites[glyph] = sprite;
		}
		return sprite;
	}

	/// <summary>A sprite that is never drawn on the map (icons, UI pictures).</summary>
	public static Sprite Icon(string name)
	{
		return EngineHost.Sprite(name, ' ');
	}

	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static AudioClip Clip(string name)
	{
		AudioClip clip;
		if (!clips.TryGetValue(name, out clip))
		{
			clip = EngineHost.Clip(name);
			clips[name] = clip;
		}
		return clip;
	}

	public static void Build()
	{
		if (built) return;
		built = true;

		deviceManager = EngineHost.Prefab("DeviceManager");
		deviceManager.AddComponent<DeviceChange>();
		clickSfx = Clip("click");

		BuildMap();
		BuildStatusEffects();
		BuildItems();
		BuildYokai();
		foreach (System.Action link in links) link();
	}

	/// <summary>References between prefabs made in different steps, set once all exist.</summary>
	static readonly List<System.Action> links = new List<System.Action>();

	/// <summary>A prefab whose sprite prints as the glyph, drawn above the tiles by sortingOrder.</summary>
	public static GameObject Sprited(string name, char glyph, int sortingOrder)
	{
		GameObject prefab = EngineHost.Prefab(name);
		var renderer = prefab.AddComponent<SpriteRenderer>();
		renderer.sprite = Glyph(glyph);
		renderer.sortingOrder = sortingOrder;
		return prefab;
	}
}
