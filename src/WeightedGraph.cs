/*
 * A graph over positions: the integer cost of a step between two positions, and each position's
 * neighbours.
 */
using System.Collections.Generic;
using UnityEngine;

using Vector3 = UnityEngine.Vector3;

public interface WeightedGraph {
    int Cost(Vector3 a, Vector3 b);
    IEnumerable<Vector3> Neighbors(Vector3 id);
}
