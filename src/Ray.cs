using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cuts a line of cells (from Brezenham.MakeLine) where something stops it: the borders, the first
/// blocking tile, or the first actor.
/// </summary>
public class Ray {
	private int minX, minY, maxX, maxY;

	/// <summary>
	/// Cells from (minX, minY) up to, not including, (maxX, maxY) are inside.
	/// </summary>
	public void SetBorders(int minX, int minY, int maxX, int maxY) {
		this.minX = minX;
		this.minY = minY;
		this.maxX = maxX;
		this.maxY = maxY;
	}

	/// <summary>
	/// The line up to the first cell outside the borders (left out) or the first cell that blocks
	/// (kept, so the caller sees what was hit). A cell blocks shots when it cannot be shot through
	/// and anything else when it cannot be walked on; a missing tile blocks both.
	/// </summary>
	public Vector2[] Restrict(Vector2[] line, TileMetaInfo[,] map, bool shooting) {
		List<Vector2> kept = new List<Vector2>();
		foreach (Vector2 point in line) {
			int x = (int)point.x;
			int y = (int)point.y;
			if (x < minX || x >= maxX || y < minY || y >= maxY) {
				break;
			}

			kept.Add(point);
			TileMetaInfo tile = map[y, x];
			if (tile == null || (shooting ? !tile.canShootThrough : !tile.traversable)) {
				break;
			}
		}
		return kept.ToArray();
	}

	/// <summary>
	/// The path up to, not including, the first cell holding an actor.
	/// </summary>
	public Vector2[] RestrictWithActors(Vector2[] path, Level level) {
		List<Vector2> kept = new List<Vector2>();
		foreach (Vector2 point in path) {
			if (level.ActorAt(point) != null) {
				break;
			}
			kept.Add(point);
		}
		return kept.ToArray();
	}
}
