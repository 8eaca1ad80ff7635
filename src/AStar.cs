using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the whole search in the constructor; callers walk cameFrom back from the goal.
/// </summary>
public class AStar
{
    public Dictionary<Vector3, Vector3> cameFrom = new Dictionary<Vector3, Vector3>(); // used to build final path, fill in from the end node
	public Dictionary<Vector3, int> costSoFar = new Dictionary<Vector3, int>(); // resets on every pathfinding operation
												    // frankly, given that engine's Tile Cost has this weird -1 stuff for bogged and such, I'd like a duplicate that didn't, 
												    // but I don't think WeightedGraph provides access to it anyway, so it doesn't really...
    public AStar(WeightedGraph graph, Vector3 start, Vector3 goal)
    {
        var frontier = new PriorityQueue();
        frontier.Enqueue(start, 0);
        cameFrom[start] = start;
        costSoFar[start] = 0;

        while (frontier.Count > 0)
        {
            var current = frontier.Dequeue();

            // Stops once the goal is dequeued; an unreachable goal exhausts the frontier and is
            // left out of cameFrom.
            if (current.Equals(goal))
                break;

            var neighbors = graph.Neighbors(current);
            foreach (var next in neighbors)
            {
                int newCost = costSoFar[current] + graph.Cost(current, next);
                // Lazy re-enqueue: a cheaper path adds a second entry rather than updating the
                // queue.
                if (!costSoFar.ContainsKey(next) || newCost < costSoFar[next])
                {
                    costSoFar[next] = newCost;
                    int priority = newCost + Heuristic(next, goal);
                    frontier.Enqueue(next, priority);
                    cameFrom[next] = current;
                }
            }

        }

    }

    public static int Heuristic(Vector3 a, Vector3 b)
    {
        // Ignores z and truncates, so 1.5 + 1.5 gives 3 and 1.4 + 1.4 gives 2.
        return (int)(Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y)); // Manhattan heuristic
    }

}
