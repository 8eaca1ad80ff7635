using UnityEngine;

/// <summary>
/// Covers the caster's tile and the walkable tiles it sees within radius with healing grass.
/// Tiles where something grows already are left alone, so vegetation never stacks.
/// </summary>
public class SoftGrass : Action {

	private GameObject grass;
	private Dice healing;
	private int radius;
	private int turns;
	private bool scales;

	public SoftGrass(GameObject grass, Dice healing, int radius, int turns, bool scales, float duration) {
		this.grass = grass;
		this.healing = healing;
		this.radius = radius;
		this.turns = turns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied so the level's shared dice stay unchanged.
			healing = new Dice(healing);
			healing.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Level level = actor.game.level;
		Vector3 center = actor.transform.position;
		for (int y = (int)center.y - radius; y <= (int)center.y + radius; y++) {
			for (int x = (int)center.x - radius; x <= (int)center.x + radius; x++) {
				Vector3 tile = new Vector3(x, y, 0);
				if (!CanGrowOn(level, tile, center)) {
					continue;
				}
				KodamaGrass patch = (KodamaGrass)EffectIndex.MakeEffect(grass, tile);
				patch.duration = turns;
				patch.Init(actor, healing, level);
				level.AddEffect(patch);
			}
		}
		return Succeed();
	}

	/// <summary>
	/// A walkable tile within radius (a circle), in the caster's sight, with no vegetation on it.
	/// </summary>
	private bool CanGrowOn(Level level, Vector3 tile, Vector3 center) {
		int x = (int)tile.x;
		int y = (int)tile.y;
		if (x < 0 || y < 0 || x >= level.width || y >= level.height || level.mapLayer[y, x] == null) {
			return false;
		}
		if (!level.mapLayer[y, x].traversable || Vector3.Distance(center, tile) > radius + 0.5f) {
			return false;
		}
		if (tile != center && !actor.fov.InFov(tile)) {
			return false;
		}
		EffectPile pile = level.EffectsAt(tile);
		return pile == null || !pile.ContainsType(EffectType.VEGETATION);
	}
}
