using UnityEngine;

/// <summary>
/// Jorougumo's poisonous kiss on an adjacent actor. EnchantedThread reads damage and count too,
/// for the poison of an enchanted web.
/// </summary>
public class PoisonKissAnimated : AdjacentTargetingAnimated {
	private const string CLIP_NAME = "PoisonKiss";
	/// <summary>
	/// Status effect prefab with DamageEachTurn.
	/// </summary>
	public GameObject poisonEffect;
	/// <summary>
	/// Poison damage rolled on each of the victim's turns.
	/// </summary>
	public Dice[] damage;
	/// <summary>
	/// Turns the poison lasts.
	/// </summary>
	public int[] count;

	protected override Action CreateAction() {
		return new PoisonKiss(poisonEffect, damage[ability.level], count[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2 placement) {
		((PoisonKiss)action).placement = placement;
	}

	// ********** INFO ********** //
	public override string FillInTheBlanks(string description, int index) {
		// {0} is the poison damage per turn, {1} the turns it lasts.
		return string.Format(description, damage[index].AsString(), count[index]);
	}
}
