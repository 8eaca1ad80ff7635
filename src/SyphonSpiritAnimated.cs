using UnityEngine;

/// <summary>
/// Drains spirit energy from an adjacent actor into the caster.
/// </summary>
public class SyphonSpiritAnimated : AdjacentTargetingAnimated {
	private const string CLIP_NAME = "SyphonSpirit";

	public int[] amount;

	protected override Action CreateAction() {
		return new SyphonSpirit(amount[ability.level], FindActionDuration(CLIP_NAME));
	}

	protected override void Aim(Vector2 placement) {
		((SyphonSpirit)action).placement = placement;
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the most spirit energy taken.
		return string.Format(description, amount[index]);
	}
}
