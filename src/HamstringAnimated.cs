using UnityEngine;

/// <summary>
/// Kamaitachi's cut at the legs of an adjacent actor.
/// </summary>
public class HamstringAnimated : AdjacentTargetingAnimated {
	private const string CLIP_NAME = "Hamstring";
	/// <summary>
	/// Status effect prefab with Immobilized.
	/// </summary>
	public GameObject immobilizedEffect;
	public Dice[] damage;
	/// <summary>
	/// Turns the victim cannot move.
	/// </summary>
	public int[] turns;

	protected override Action CreateAction() {
		return new Hamstring(immobilizedEffect, damage[ability.level], turns[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2 placement) {
		((Hamstring)action).placement = placement;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the damage, {1} the turns the victim cannot move.
		return string.Format(description, damage[index].AsString(), turns[index]);
	}
}
