using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the targeting modes share: the request's shooter, level, sight and range, the map checks,
/// and the marks that show the trajectory on the map. A mode made without a drawer (a monster's
/// automatic targeting) only works out the trajectory and draws nothing.
/// </summary>
public abstract class TargetMode : ITargetMode {
	/// <summary>
	/// Seconds a held direction waits before it moves the cursor again.
	/// </summary>
	protected const float STEP_DELAY = 0.15f;

	protected Vector2 shooter;
	protected Level level;
	/// <summary>
	/// The shooter's field of view; null when the request has no "los" (nothing is out of sight).
	/// </summary>
	protected FOV los;
	protected int range;

	protected Vector2[] trajectory = new Vector2[0];
	protected Vector2[] secondaryTrajectory = new Vector2[0];

	private Targeting drawer;
	private List<GameObject> marks = new List<GameObject>();

	protected TargetMode(Targeting drawer) {
		this.drawer = drawer;
	}

	/// <summary>
	/// The mode the request names, set up and with its first trajectory made. drawer is null when
	/// nobody is shown the choice.
	/// </summary>
	public static TargetMode Make(Dictionary<string, object> request, Targeting drawer) {
		TargetMode mode;
		switch (TargetingEventArgs.ModeOf(request)) {
			case TargetingEventArgs.Mode.LINE:
				mode = new LineTargetMode(drawer);
				break;
			case TargetingEventArgs.Mode.DIRECTION:
				mode = new DirectionTargetMode(drawer);
				break;
			case TargetingEventArgs.Mode.AREA:
				mode = new AreaTargetMode(drawer);
				break;
			default:
				mode = new ShotTargetMode(drawer);
				break;
		}
		mode.Init(request);
		mode.MakeTrajectory();
		return mode;
	}

	public virtual void Init(Dictionary<string, object> request) {
		Vector2 position = TargetingEventArgs.Point(request, "shooter", Vector2.zero);
		// Positions are snapped to their cell, as the powers do with the caster's position.
		shooter = new Vector2((int)position.x, (int)position.y);
		level = TargetingEventArgs.Get<Level>(request, "level");
		los = TargetingEventArgs.Get<FOV>(request, "los");
		range = TargetingEventArgs.Int(request, "range", 0);
	}

	/// <summary>
	/// The marks stand still, so passing time changes nothing in them.
	/// </summary>
	public void Update(float dt) {
	}

	/// <summary>
	/// Moves the aim by one step; returns the seconds before a held direction moves it again, or
	/// 0 when the mode has nothing to move.
	/// </summary>
	public abstract float MoveCursor(int x, int y);

	/// <summary>
	/// Jumps the aim to the next (1) or previous (-1) target; same return value as MoveCursor.
	/// </summary>
	public abstract float NextTarget(int direction);

	public abstract void MakeTrajectory();

	/// <summary>
	/// The tiles the power acts on.
	/// </summary>
	public Vector2[] GetTrajectory() {
		return trajectory;
	}

	/// <summary>
	/// Tiles the aim covers that the power does not reach: the rest of a line past what stops it,
	/// or a cursor out of sight. Drawn apart so the player sees why.
	/// </summary>
	public Vector2[] GetSecondaryTrajectory() {
		return secondaryTrajectory;
	}

	public void DrawTrajectory() {
		Clear();
		if (drawer == null) {
			return;
		}
		foreach (Vector2 tile in trajectory) {
			marks.Add(Object.Instantiate(drawer.trajectoryMark, tile, Quaternion.identity));
		}
		foreach (Vector2 tile in secondaryTrajectory) {
			marks.Add(Object.Instantiate(drawer.secondaryMark, tile, Quaternion.identity));
		}
	}

	/// <summary>
	/// Takes the marks off the map.
	/// </summary>
	public void Clear() {
		foreach (GameObject mark in marks) {
			Object.Destroy(mark);
		}
		marks.Clear();
	}

	/// <summary>
	/// Inside the map and on a tile.
	/// </summary>
	protected bool OnMap(int x, int y) {
		return x >= 0 && y >= 0 && x < level.width && y < level.height && level.mapLayer[y, x] != null;
	}

	protected bool InSight(Vector2 tile) {
		return los == null || los.InFov(tile);
	}

	/// <summary>
	/// Whether a tile stops a line, as in Brezenham: shots by what cannot be shot through, moves by
	/// what cannot be walked on.
	/// </summary>
	protected bool Blocks(int x, int y, bool shooting) {
		TileMetaInfo tile = level.mapLayer[y, x];
		return shooting ? !tile.canShootThrough : !tile.traversable;
	}

	/// <summary>
	/// Tiles of the actors in sight, other than the shooter, nearest first.
	/// </summary>
	protected List<Vector2> ActorsInSight() {
		List<Vector2> tiles = new List<Vector2>();
		foreach (Actor actor in level.GetActors()) {
			Vector3 position = actor.transform.position;
			Vector2 tile = new Vector2((int)position.x, (int)position.y);
			if (tile != shooter && !actor.status.isDead && actor.visibility.visible && InSight(tile)) {
				tiles.Add(tile);
			}
		}
		tiles.Sort((a, b) => Vector3.Distance(shooter, a).CompareTo(Vector3.Distance(shooter, b)));
		return tiles;
	}

	/// <summary>
	/// The cursor moved by a step, kept inside the map.
	/// </summary>
	protected Vector2 Step(Vector2 cursor, int x, int y) {
		return new Vector2(Mathf.Min(Mathf.Max(cursor.x + x, 0), level.width - 1),
			Mathf.Min(Mathf.Max(cursor.y + y, 0), level.height - 1));
	}
}
