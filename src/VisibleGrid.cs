using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tiles a breadth-first search may look at: a square around a point, the whole level, or
/// only what an actor sees right now. Tiles link to their four neighbours.
/// </summary>
public class VisibleGrid
{
	private Level level;
	private FOV fov;
	private int minX, minY, maxX, maxY;

	/// <summary>
	/// The square from (x - halfWidth, y - halfHeight) to (x + halfWidth, y + halfHeight), cut to
	/// the map.
	/// </summary>
	public VisibleGrid(Level level, int x, int y, int halfWidth, int halfHeight)
	{
		this.level = level;
		minX = Mathf.Max(0, x - halfWidth);
		minY = Mathf.Max(0, y - halfHeight);
		maxX = Mathf.Min(level.width - 1, x + halfWidth);
		maxY = Mathf.Min(level.height - 1, y + halfHeight);
	}

	/// <summary>
	/// The whole level, or with inSight only the tiles in the actor's field of view.
	/// </summary>
	public VisibleGrid(Level level, Actor actor, bool inSight)
	{
		this.level = level;
		this.fov = inSight ? actor.fov : null;
		minX = 0;
		minY = 0;
		maxX = level.width - 1;
		maxY = level.height - 1;
	}

	public bool Contains(Vector3 id)
	{
		return minX <= id.x && id.x <= maxX && minY <= id.y && id.y <= maxY
			&& level.mapLayer[(int)id.y, (int)id.x] != null
			&& (fov == null || fov.InFov(id));
	}

	public bool Passable(Vector3 id)
	{
		return level.mapLayer[(int)id.y, (int)id.x].traversable;
	}

	public IEnumerable<Vector3> Neighbors(Vector3 id)
	{
		foreach (Vector3 dir in SquareGrid.DIRS)
		{
			Vector3 next = id + dir;
			if (Contains(next))
				yield return next;
		}
	}
}
