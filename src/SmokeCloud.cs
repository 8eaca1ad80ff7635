using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Smoke laid by a smokescreen: nothing is seen through its tile (the tile itself, and whoever
/// stands in it, can still be seen) until it clears, duration turns after it was laid.
/// </summary>
public class SmokeCloud : Effect {
	/// <summary>
	/// Whether sight went through the tile before the smoke covered it; given back when it clears.
	/// </summary>
	private bool wasTransparent;

	/// <summary>
	/// Smoke that clears after turns ticks.
	/// </summary>
	public void Init(Actor creator, int turns, Level level) {
		duration = turns;
		Init(creator, level);
	}

	public override void Init(Actor creator, Level level) {
		base.Init(creator, level);
		TileMetaInfo tile = TileUnder();
		wasTransparent = tile.transparent;
		tile.transparent = false;
		level.DirtyVisibility();
	}

	public override void OnFinishFinish() {
		TileUnder().transparent = wasTransparent;
		level.DirtyVisibility();
	}

	private TileMetaInfo TileUnder() {
		return level.mapLayer[(int)transform.position.y, (int)transform.position.x];
	}

	/// <summary>
	/// The duration is saved too: it is set by the smokescreen, not by the prefab.
	/// </summary>
	public override void SaveToDictionary(Dictionary<string, object> dict) {
		dict.Add("duration", duration);
		dict.Add("transparent", wasTransparent);
	}

	public override void RestoreFromDictionary(Dictionary<string, object> dict) {
		duration = (int)dict["duration"];
		wasTransparent = (bool)dict["transparent"];
	}
}
