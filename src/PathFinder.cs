/*
 * Wraps grid searches on a level. Path queries build a SquareGrid from the start and run AStar,
 * then walk its cameFrom map back from the goal. Space queries build a VisibleGrid and return the
 * cells that a BreadthFirst run accepts through a CheckLocation test. SEARCH_RADIUS is a shared
 * mutable static, so changing it resizes every later search.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PathFinder {
	
public static int SEARCH_RADIUS = 9;

	public static Vector3[] FindPath (Level level, Actor actor, Vector3 a, Vector3 b) {
		SquareGrid grid = new SquareGrid (level, actor, (int)a.x, (int)a.y, SEARCH_RADIUS, SEARCH_RADIUS);
		AStar aStar = new AStar (grid, a, b);
		// A goal that was never reached has no cameFrom entry, so this method returns an empty
		// array rather than a partial route.
		if (aStar.cameFrom.ContainsKey (b)) {
			Vector3 current = b;
			List<Vector3> path = new List<Vector3> ();
			path.Add (current);
			while(current != a) {
				current = aStar.cameFrom[current];
				path.Add(current);
			}
			// The walk ends on a, which is dropped, so the result runs from the first step to b:
			// cameFrom links (2,0)→(1,0)→(0,0) give [(1,0),(2,0)].
			path.RemoveAt(path.Count-1);
			path.Reverse ();
			return path.ToArray ();
		}
		return new Vector3[0];
	}
	
	public static Vector3[] FindPathOrGetClose (Level level, Actor actor, Vector3 a, Vector3 b) {
		SquareGrid grid = new SquareGrid (level, actor, (int)a.x, (int)a.y, SEARCH_RADIUS, SEARCH_RADIUS);
		AStar aStar = new AStar (grid, a, b);
		// When b was not reached, the explored cell with the lowest Heuristic to b becomes the
		// goal. Ties keep the earlier cell, and if no cell beats a itself, an empty array is
		// returned.
		if (!aStar.cameFrom.ContainsKey (b)) {
			Vector3 closest = a;
			float closestToTarget = AStar.Heuristic(closest, b);
			
			foreach(Vector3 step in aStar.cameFrom.Keys) {
				float stepToTarget = AStar.Heuristic (step, b);
				if (stepToTarget < closestToTarget) {
					closestToTarget = stepToTarget;
					closest = step;
				}
			}
			if (closest == a) {
				return new Vector3[0];
			}
			b = closest;
		}
		Vector3 current = b;
		List<Vector3> path = new List<Vector3> ();
		path.Add (current);
		while(current != a) {
			current = aStar.cameFrom[current];
			path.Add(current);
		}
		path.RemoveAt(path.Count-1);
		path.Reverse ();
		return path.ToArray ();
	}
	
	public static List<Vector3> FindSpace (Level level, Vector3 start, CheckLocation checker, bool onlyFirst, bool ignoreWalls) {
		// Integer division: with SEARCH_RADIUS at 9, these searches use 4.
		int search = SEARCH_RADIUS / 2;
		VisibleGrid grid = new VisibleGrid (level, (int)start.x, (int)start.y, search, search);
		BreadthFirst bf = new BreadthFirst (grid, start, checker, onlyFirst, ignoreWalls);
		return bf.result;
	}
	
	public static List<Vector3> FindSpace (Level level, Vector3 start, CheckLocation checker) {
		int search = SEARCH_RADIUS / 2;
		VisibleGrid grid = new VisibleGrid (level, (int)start.x, (int)start.y, search, search);
		// This calls the BreadthFirst overload that takes no ignoreWalls argument.
		BreadthFirst bf = new BreadthFirst (grid, start, checker, false);
		return bf.result;
	}
	
	public static List<Vector3> FindUnoccupiedSpace (Level level, Actor actor, Vector3 start) {
		VisibleGrid grid = new VisibleGrid (level, actor, false);
		BreadthFirst bf = new BreadthFirst (grid, start, delegate(Vector3 location) {
			// mapLayer is indexed [y, x]. A cell qualifies only if it holds no actor and is
			// traversable.
			return level.ActorAt (location) == null && level.mapLayer [(int)location.y, (int)location.x].traversable;
		}, false);
		return bf.result;
	}
	
	public static List<Vector3> FindSafeUnoccupiedSpace (Level level, Actor actor, Vector3 start) {
		VisibleGrid grid = new VisibleGrid (level, actor, false);
		BreadthFirst bf = new BreadthFirst (grid, start, delegate(Vector3 location) {
			return level.ActorAt (location) == null && level.mapLayer [(int)location.y, (int)location.x].traversable && !level.IsHarmful (location);
		}, false);
		return bf.result;
	}
	
	public static List<Vector3> FindLegitDestinations (Level level, Actor actor, Vector3 start) {
		// Unlike the two finders above, this passes true to VisibleGrid and an extra false to
		// BreadthFirst. Its cell test is the same as in FindSafeUnoccupiedSpace.
		VisibleGrid grid = new VisibleGrid (level, actor, true);
		BreadthFirst bf = new BreadthFirst (grid, start, delegate(Vector3 location) {
			return level.ActorAt (location) == null && level.mapLayer [(int)location.y, (int)location.x].traversable && !level.IsHarmful (location);
		}, false, false);
		return bf.result;
	}
}
