using UnityEngine;

/// <summary>
/// Raises damaging shrubs on the placement tile and on the walkable tiles within radius of it that
/// the caster sees. Tiles where something grows already are left alone, so vegetation never
/// stacks.
/// </summary>
public class SpikyShrubs : Action {

	public Vector2 placement;

	private GameObject shrub;
	private Dice damage;
	private int radius;
	private int turns;
	private bool scales;

	public SpikyShrubs(GameObject shrub, Dice damage, int radius, int turns, bool scales, float duration) {
		this.shrub = shrub;
		this.damage = damage;
		this.radius = radius;
		this.turns = turns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// The dice are copied so the level's shared dice stay unchanged.
			damage = new Dice(damage);
			damage.shift += actor.characterProgression.AbilityScalingNumber();
		}

		Level level = actor.game.level;
		Vector3 center = placement;
		for (int y = (int)center.y - radius; y <= (int)center.y + radius; y++) {
			for (int x = (int)center.x - radius; x <= (int)center.x + radius; x++) {
				Vector3 tile = new Vector3(x, y, 0);
				if (!CanGrowOn(level, tile, center)) {
					continue;
				}
				KodamaShrub bush = (KodamaShrub)EffectIndex.MakeEffect(shrub, tile);
				bush.duration = turns;
				bush.Init(actor, damage, level);
				level.AddEffect(bush);
			}
		}
		return Succeed();
	}

	/// <summary>
	/// A walkable tile within radius (a circle) of the placement, in the caster's sight, with no
	/// vegetation on it.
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
		if (tile != actor.transform.position && !actor.fov.InFov(tile)) {
			return false;
		}
		EffectPile pile = level.EffectsAt(tile);
		return pile == null || !pile.ContainsType(EffectType.VEGETATION);
	}
}
