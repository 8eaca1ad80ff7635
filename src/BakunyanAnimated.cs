using UnityEngine;

/// <summary>
/// Throws an exploding cat of fire along a line at a foe in sight, as far as the thrower can see.
/// It bursts on the first creature it meets (or where the line ends) and hurts everyone within
/// radius of the burst, the thrower too, so the demon throws it only from two tiles away or more.
/// </summary>
public class BakunyanAnimated : LineTargetingAnimated {
	private const string CLIP_NAME = "Bakunyan";

	public GameObject bakunyan;
	/// <summary>
	/// A BriefCloud shown on each tile of the burst.
	/// </summary>
	public GameObject explosion;
	public Dice[] damage;
	public int[] radius;

	protected override float FlyingTime { get { return Bakunyan.FLYING_TIME; } }

	protected override Action CreateAction() {
		return new Bakunyan(
			bakunyan,
			explosion,
			damage[ability.level],
			radius[ability.level],
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2[] trajectory) {
		((Bakunyan)action).trajectory = trajectory;
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage of the burst and {1} its radius.
		return string.Format(description, damage[index].AsString(), radius[index]);
	}
}
