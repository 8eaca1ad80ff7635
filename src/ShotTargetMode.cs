using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Mode 3: the one tile under the cursor, anywhere in sight. The cursor starts on "cursor"; Next
/// Target cycles through the actors in sight.
/// </summary>
public class ShotTargetMode : TargetMode {
	private Vector2 cursor;
	private List<Vector2> targets;
	private int targetIndex;

	public ShotTargetMode(Targeting drawer) : base(drawer) {
	}

	public override void Init(Dictionary<string, object> request) {
		base.Init(request);
		Vector2 position = TargetingEventArgs.Point(request, "cursor", shooter);
		cursor = new Vector2((int)position.x, (int)position.y);
		targets = ActorsInSight();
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
		targetIndex = targetIndex < 0 && direction > 0 ? 0 : ((targetIndex + direction) % targets.Count + targets.Count) % targets.Count;
		cursor = targets[targetIndex];
		MakeTrajectory();
		DrawTrajectory();
		return STEP_DELAY;
	}

	/// <summary>
	/// An unseen cursor gives an empty trajectory and is drawn apart.
	/// </summary>
	public override void MakeTrajectory() {
		if (OnMap((int)cursor.x, (int)cursor.y) && InSight(cursor)) {
			trajectory = new Vector2[] { cursor };
			secondaryTrajectory = new Vector2[0];
		} else {
			trajectory = new Vector2[0];
			secondaryTrajectory = new Vector2[] { cursor };
		}
	}
}
