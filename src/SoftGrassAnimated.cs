using UnityEngine;

/// <summary>
/// Grows soft grass (KodamaGrass) on the kodama's tile and around it; a kodama standing on it is
/// healed each turn while the grass lasts.
/// </summary>
public class SoftGrassAnimated : AbilityAction {

	private const string CLIP_NAME = "SoftGrass";

	public GameObject grass;
	public Dice[] healing;
	public int[] radius;
	public int[] turns;

	public override void Init(params object[] args) {
		// No target is involved, so whatever the caller passes (nothing, null or NOT_NEEDED) is
		// ignored.
		action = new SoftGrass(grass, healing[ability.level], radius[ability.level], turns[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
	}

	public override string FillInTheBlanks(string description, int index) {
		// {0} is the healing per turn, {1} the radius and {2} the turns the grass lasts.
		return string.Format(description, healing[index].AsString(), radius[index], turns[index]);
	}
}
