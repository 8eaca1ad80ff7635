using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mode 0: a straight line from the shooter through the cursor, "range" tiles long (to the cursor
/// when there is no range). The line ends on the first tile that blocks it ("shooting" chooses
/// what blocks, as in Brezenham); actors do not cut it, whatever flies along it meets them. The
/// cursor starts on "cursor" and Next Target cycles through "targets" (or the actors in sight).
/// </summary>
public class LineTargetMode : TargetMode {
	private Vector2 cursor;
	private bool shooting;
	private List<Vector2> targets;
	private int targetIndex;

	public LineTargetMode(Targeting drawer) : base(drawer) {
	}

	public override void Init(Dictionary<string, object> request) {
		base.Init(request);
		Vector2 position = TargetingEventArgs.Point(request, "cursor", shooter);
		cursor = new Vector2((int)position.x, (int)position.y);
		shooting = TargetingEventArgs.Bool(request, "shooting", false);
		targets = TargetingEventArgs.Get<List<Vector2>>(request, "targets");
		if (targets == null) {
			targets = ActorsInSight();
		}
		targetIndex = targets.IndexOf(cursor);
	}

	public override float MoveCursor(int x, int y) {
		cursor = Step(cursor, x, y);
		MakeTrajectory();
		DrawTrajectory();
		return STEP_DELAY;
	}

	public override float NextTarget(int direction) {
		if (targets.Count == 0) {
			return 0f;
		}
		// From no target yet, the first step forward lands on the first one.
		targetIndex = targetIndex < 0 && direction > 0 ? 0 : ((targetIndex + direction) % targets.Count + targets.Count) % targets.Count;
		cursor = targets[targetIndex];
		MakeTrajectory();
		DrawTrajectory();
		return STEP_DELAY;
	}

	public override void MakeTrajectory() {
		List<Vector2> reached = new List<Vector2>();
		List<Vector2> beyond = new List<Vector2>();

		int dx = (int)(cursor.x - shooter.x);
		int dy = (int)(cursor.y - shooter.y);
		int steps = Mathf.Max(Mathf.Abs(dx), Mathf.Abs(dy));
		if (steps > 0) {
			// The far end is a whole multiple of the aim, so the traced line keeps passing through
			// the cursor's cell.
			int times = range > 0 ? Mathf.Max(1, Mathf.CeilToInt((float)range / steps)) : 1;
			Vector3 end = new Vector3(shooter.x + dx * times, shooter.y + dy * times, 0);
			Vector2[] line = Brezenham.MakeLine(shooter, end, true);
			int length = range > 0 ? Mathf.Min(range, line.Length) : line.Length;

			bool blocked = false;
			for (int i = 0; i < length; i++) {
				int x = (int)line[i].x;
				int y = (int)line[i].y;
				if (!OnMap(x, y)) {
					break;
				}
				if (blocked) {
					beyond.Add(line[i]);
				} else {
					reached.Add(line[i]);
					blocked = Blocks(x, y, shooting);
				}
			}
		}

		// The cursor is always shown, even off the line or out of reach.
		if (cursor != shooter && !reached.Contains(cursor) && !beyond.Contains(cursor)) {
			beyond.Add(cursor);
		}

		trajectory = reached.ToArray();
		secondaryTrajectory = beyond.ToArray();
	}
}
