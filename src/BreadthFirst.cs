using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floods a VisibleGrid from start and collects, nearest first, the tiles that pass checker. The
/// flood spreads over traversable tiles only, unless ignoreWalls lets it through anything (to get
/// out of a wall). With onlyFirst it stops at the first tile found.
/// </summary>
public class BreadthFirst
{
	public List<Vector3> result;

	public BreadthFirst(VisibleGrid grid, Vector3 start, CheckLocation checker, bool onlyFirst)
		: this(grid, start, checker, onlyFirst, false)
	{
	}

	public BreadthFirst(VisibleGrid grid, Vector3 start, CheckLocation checker, bool onlyFirst, bool ignoreWalls)
	{
		result = new List<Vector3>();
		Queue<Vector3> frontier = new Queue<Vector3>();
		HashSet<Vector3> reached = new HashSet<Vector3>();
		frontier.Enqueue(start);
		reached.Add(start);

		while (frontier.Count > 0)
		{
			Vector3 current = frontier.Dequeue();
			if (checker(current))
			{
				result.Add(current);
				if (onlyFirst)
					break;
			}

			foreach (Vector3 next in grid.Neighbors(current))
			{
				if (reached.Contains(next))
					continue;
				reached.Add(next);
				if (ignoreWalls || grid.Passable(next))
					frontier.Enqueue(next);
			}
		}
	}
}
