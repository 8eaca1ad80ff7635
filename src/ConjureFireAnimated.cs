using UnityEngine;

/// <summary>
/// Hurls a fireball along a line at a foe in sight, as far as the caster can see; a hit may set
/// the target burning.
/// </summary>
public class ConjureFireAnimated : LineTargetingAnimated {
	private const string CLIP_NAME = "ConjureFire";

	public GameObject fireball;
	public GameObject onFireEffect;
	public Dice[] fireballDamage;
	public int[] fireballToHit;
	public Dice[] onFireDamage;
	public int[] onFireTurns;

	protected override float FlyingTime { get { return ConjureFire.FLYING_TIME; } }

	protected override Action CreateAction() {
		return new ConjureFire(
			fireball,
			fireballDamage[ability.level],
			fireballToHit[ability.level],
			onFireEffect,
			onFireDamage[ability.level],
			onFireTurns[ability.level],
			ability.level == Ability.MAX_LEVEL,
			FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2[] trajectory) {
		((ConjureFire)action).trajectory = trajectory;
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the fireball's damage, {1} the burn per turn and {2} the turns it burns.
		return string.Format(description, fireballDamage[index].AsString(), onFireDamage[index].AsString(), onFireTurns[index]);
	}
}
