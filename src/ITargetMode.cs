/*
 * Contract for a targeting mode: set up from a dictionary, it moves or cycles its cursor, builds
 * and draws two trajectories, then clears.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ITargetMode {
    void Init(Dictionary<string, object> dict);
    void Update(float dt);

    float MoveCursor(int x, int y);
    float NextTarget(int direction);

    Vector2[] GetTrajectory();
    Vector2[] GetSecondaryTrajectory();

    void MakeTrajectory();
    void DrawTrajectory();

    void Clear();
}
