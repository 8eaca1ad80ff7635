using UnityEngine;

/// <summary>
/// Kamaitachi's thousand cuts on an adjacent actor.
/// </summary>
public class LingchiAnimated : AdjacentTargetingAnimated {
	private const string CLIP_NAME = "Lingchi";
	/// <summary>
	/// Damage of one cut.
	/// </summary>
	public Dice[] damage;
	public int[] cuts;

	protected override Action CreateAction() {
		return new Lingchi(damage[ability.level], cuts[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2 placement) {
		((Lingchi)action).placement = placement;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the number of cuts, {1} the damage of each.
		return string.Format(description, cuts[index], damage[index].AsString());
	}
}
