using UnityEngine;

/// <summary>
/// Base of the powers that shoot a missile along a line at a foe in sight, as far as the shooter
/// can see (Spirit Shuriken, Ki Arrow, Aura Bullet, Throw Icicle).
/// </summary>
public abstract class ShotAnimated : LineTargetingAnimated {
	public GameObject missile;
	public Dice[] damage;

	/// <summary>
	/// The animation clip the duration is read from.
	/// </summary>
	protected abstract string ClipName { get; }

	protected override float FlyingTime { get { return Shot.FLYING_TIME; } }

	protected override Action CreateAction() {
		return new Shot(
			missile,
			damage[ability.level],
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(ClipName));
	}

	protected override void Aim(Vector2[] trajectory) {
		((Shot)action).trajectory = trajectory;
	}

	public override string FillInTheBlanks(string description, int index) {
		return string.Format(description, damage[index].AsString());
	}
}
