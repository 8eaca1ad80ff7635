using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map around a point as a graph for AStar: a tile links to its four neighbours that can be
/// walked on. With an actor, "walked on" follows what that actor may enter (its Traversability,
/// and doors, which it opens by walking into them); without one, the tile must be traversable.
/// With an actor, a tile that holds a creature blocks: paths go round it, and a goal that holds one
/// (a foe, a master) is come as close to as the way allows.
/// </summary>
public class SquareGrid : WeightedGraph
{
	/// <summary>
	/// Right, down, left, up.
	/// </summary>
	public static Vector3[] DIRS = new[] {
		new Vector3(1, 0, 0),
		new Vector3(0, -1, 0),
		new Vector3(-1, 0, 0),
		new Vector3(0, 1, 0)
	};

	/// <summary>
	/// While set, tiles with ice count as walls (level generation checks that rooms stay passable
	/// without sliding).
	/// </summary>
	public static bool treatIceAsWalls;

	/// <summary>
	/// Cost of a step onto a tile with a harmful effect, so paths go round it when they can.
	/// </summary>
	private const int HARMFUL_STEP_COST = 10;

	private Level level;
	private Actor actor;
	private int minX, minY, maxX, maxY;

	/// <summary>
	/// The grid covers the square from (x - halfWidth, y - halfHeight) to (x + halfWidth,
	/// y + halfHeight), cut to the map.
	/// </summary>
	public SquareGrid(Level level, Actor actor, int x, int y, int halfWidth, int halfHeight)
	{
		this.level = level;
		this.actor = actor;
		minX = Mathf.Max(0, x - halfWidth);
		minY = Mathf.Max(0, y - halfHeight);
		maxX = Mathf.Min(level.width - 1, x + halfWidth);
		maxY = Mathf.Min(level.height - 1, y + halfHeight);
	}

	public bool InBounds(Vector3 id)
	{
		return minX <= id.x && id.x <= maxX && minY <= id.y && id.y <= maxY;
	}

	public bool Passable(Vector3 id)
	{
		TileMetaInfo tile = level.mapLayer[(int)id.y, (int)id.x];
		if (tile == null)
			return false;

		if (treatIceAsWalls && HasIce(id))
			return false;

		if (actor == null)
			return tile.traversable;

		if (level.ActorAt(id) != null)
			return false;

		if (level.doorsByTile.ContainsKey(id))
			return true;

		Traversability traversability = actor.traversability;
		return tile.traversable
			|| (tile.wall && traversability != null && traversability.outerWalls)
			|| (tile.greenStuff && traversability != null && traversability.greenStuff);
	}

	private bool HasIce(Vector3 id)
	{
		EffectPile pile = level.EffectsAt(id);
		if (pile == null)
			return false;

		foreach (Effect effect in pile.GetEffects())
		{
			if (effect is Ice)
				return true;
		}
		return false;
	}

	public int Cost(Vector3 a, Vector3 b)
	{
		return level.IsHarmful(b) ? HARMFUL_STEP_COST : 1;
	}

	public IEnumerable<Vector3> Neighbors(Vector3 id)
	{
		foreach (Vector3 dir in DIRS)
		{
			Vector3 next = id + dir;
			if (InBounds(next) && Passable(next))
				yield return next;
		}
	}
}
