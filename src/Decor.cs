using UnityEngine;

/// <summary>
/// Scenery standing on a tile (water, rocks, dirt, the fake forms of disguised yokai). Decor that
/// is not traversable blocks walking onto its tile, and decor that cannot be shot through blocks
/// shots; Level.AddDecor marks the tile.
/// </summary>
public class Decor : MonoBehaviour {
	public bool traversable = true;
	public bool canShootThrough = true;

	/// <summary>
	/// Shown only while its tile is in the player's sight, like items and effects.
	/// </summary>
	public void SetVisible(bool on) {
		foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) {
			spriteRenderer.enabled = on;
		}
	}
}
