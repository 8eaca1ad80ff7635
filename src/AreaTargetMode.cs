using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mode 2: every tile in sight within "range" (a square of that radius) of the shooter and of each
/// of the "additional shooters", the shooter's own tile left out. Nothing to aim: the player only
/// confirms.
/// </summary>
public class AreaTargetMode : TargetMode {
	private Vector2[] additionalShooters;

	public AreaTargetMode(Targeting drawer) : base(drawer) {
	}

	public override void Init(Dictionary<string, object> request) {
		base.Init(request);
		additionalShooters = TargetingEventArgs.Get<Vector2[]>(request, "additional shooters");
		if (additionalShooters == null) {
			additionalShooters = new Vector2[0];
		}
	}

	public override float MoveCursor(int x, int y) {
		return 0f;
	}

	public override float NextTarget(int direction) {
		return 0f;
	}

	public override void MakeTrajectory() {
		List<Vector2> tiles = new List<Vector2>();
		AddSquare(tiles, shooter);
		foreach (Vector2 centre in additionalShooters) {
			AddSquare(tiles, centre);
		}
		trajectory = tiles.ToArray();
	}

	/// <summary>
	/// Ring after ring outwards, so the tiles come nearest first.
	/// </summary>
	private void AddSquare(List<Vector2> tiles, Vector2 centre) {
		for (int radius = 1; radius <= range; radius++) {
			int[,] ring = FOV.SquareBorder((int)centre.x, (int)centre.y, radius);
			for (int i = 0, count = ring.GetLength(0); i < count; i++) {
				int x = ring[i, 0];
				int y = ring[i, 1];
				Vector2 tile = new Vector2(x, y);
				if (OnMap(x, y) && tile != shooter && InSight(tile) && !tiles.Contains(tile)) {
					tiles.Add(tile);
				}
			}
		}
	}
}
