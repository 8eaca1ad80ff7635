using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mode 1: "range" tiles from the shooter in one of the four directions, starting with "dir".
/// The line ends on the first tile that blocks it, that tile included (a wall to step into takes
/// a range of 1); "shooting" chooses what blocks. It never enters the "border" tiles along the
/// edge of the map.
/// </summary>
public class DirectionTargetMode : TargetMode {
	/// <summary>
	/// Next Target turns the aim through these, counterclockwise.
	/// </summary>
	private static readonly Vector2[] DIRECTIONS = {
		new Vector2(1, 0), new Vector2(0, 1), new Vector2(-1, 0), new Vector2(0, -1)
	};

	private int direction;
	private bool shooting;
	private int border;

	public DirectionTargetMode(Targeting drawer) : base(drawer) {
	}

	public override void Init(Dictionary<string, object> request) {
		base.Init(request);
		Vector2 dir = TargetingEventArgs.Point(request, "dir", Vector2.zero);
		// No suggested direction (nothing found to aim at) leaves the aim to the right.
		direction = dir == Vector2.zero ? 0 : DirectionIndex((int)dir.x, (int)dir.y);
		shooting = TargetingEventArgs.Bool(request, "shooting", false);
		border = TargetingEventArgs.Int(request, "border", 0);
	}

	public override float MoveCursor(int x, int y) {
		if (x == 0 && y == 0) {
			return 0f;
		}
		direction = DirectionIndex(x, y);
		MakeTrajectory();
		DrawTrajectory();
		return STEP_DELAY;
	}

	public override float NextTarget(int step) {
		direction = ((direction + step) % DIRECTIONS.Length + DIRECTIONS.Length) % DIRECTIONS.Length;
		MakeTrajectory();
		DrawTrajectory();
		return STEP_DELAY;
	}

	public override void MakeTrajectory() {
		List<Vector2> reached = new List<Vector2>();
		List<Vector2> beyond = new List<Vector2>();
		Vector2 dir = DIRECTIONS[direction];

		bool blocked = false;
		for (int i = 1; i <= range; i++) {
			int x = (int)(shooter.x + dir.x * i);
			int y = (int)(shooter.y + dir.y * i);
			if (x < border || y < border || x >= level.width - border || y >= level.height - border || !OnMap(x, y)) {
				break;
			}
			if (blocked) {
				beyond.Add(new Vector2(x, y));
			} else {
				reached.Add(new Vector2(x, y));
				blocked = Blocks(x, y, shooting);
			}
		}

		trajectory = reached.ToArray();
		secondaryTrajectory = beyond.ToArray();
	}

	/// <summary>
	/// The direction nearest to (x, y); along x when both are as long, as on the pad.
	/// </summary>
	private static int DirectionIndex(int x, int y) {
		if (Mathf.Abs(x) >= Mathf.Abs(y)) {
			return x >= 0 ? 0 : 2;
		}
		return y > 0 ? 1 : 3;
	}
}
