using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One tile of the map (floor, wall, or the tile of stairs or a door): whether it can be walked on,
/// seen through and shot through, and how much of it the player knows. A tile never discovered is
/// not drawn; a discovered one out of sight is drawn darkened; the minimap shows discovered tiles.
/// </summary>
public class TileMetaInfo : MonoBehaviour {
	public bool traversable;
	public bool transparent;
	public bool canShootThrough;
	public bool wall;
	/// <summary>
	/// A door stands on the tile (set by Level.AddDoor).
	/// </summary>
	[HideInInspector]
	public bool door;
	/// <summary>
	/// A tree grows on the tile; yokai whose Traversability allows green stuff still pass.
	/// </summary>
	[HideInInspector]
	public bool greenStuff;
	[HideInInspector]
	public bool discovered;
	/// <summary>
	/// Id of the cell (room or hallway) the tile belongs to; -1 for walls and doorways.
	/// </summary>
	[HideInInspector]
	public int cellId = -1;

	/// <summary>
	/// The tile's mark on the minimap, if it has one; it is not dimmed like the tile.
	/// </summary>
	public SpriteRenderer minimapSymbol;
	/// <summary>
	/// How dark a remembered tile out of sight is drawn, from 0 (as in sight) to 1 (black).
	/// </summary>
	public float outOfSightDimming = 0.5f;

	private SpriteRenderer[] spriteRenderers;
	private Color[] litColours;
	private bool visible;
	private bool minimapForced;

	void Awake() {
		List<SpriteRenderer> renderers = new List<SpriteRenderer>();
		foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>()) {
			if (spriteRenderer != minimapSymbol) {
				renderers.Add(spriteRenderer);
			}
		}
		spriteRenderers = renderers.ToArray();

		litColours = new Color[spriteRenderers.Length];
		for (int i = 0; i < spriteRenderers.Length; i++) {
			litColours[i] = spriteRenderers[i].color;
		}

		// A new tile is unknown, so it starts hidden.
		Refresh();
	}

	public void SetDiscovered() {
		discovered = true;
		Refresh();
	}

	/// <summary>
	/// In or out of the player's sight; being seen once discovers the tile for good.
	/// </summary>
	public void SetVisible(bool on) {
		visible = on;
		if (on) {
			discovered = true;
		}
		Refresh();
	}

	/// <summary>
	/// Shows the minimap mark even while the tile is undiscovered (stairs under stairscience).
	/// </summary>
	public void SetMinimapVisibility(bool on) {
		minimapForced = on;
		Refresh();
	}

	private void Refresh() {
		for (int i = 0; i < spriteRenderers.Length; i++) {
			Color lit = litColours[i];
			spriteRenderers[i].enabled = discovered;
			spriteRenderers[i].color = visible ? lit : Color.Lerp(lit, new Color(0, 0, 0, lit.a), outOfSightDimming);
		}

		if (minimapSymbol != null) {
			minimapSymbol.enabled = discovered || minimapForced;
		}
	}
}
