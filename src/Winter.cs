using UnityEngine;

/// <summary>
/// Lays snow patches on the caster's tile and on the walkable tiles it sees within radius, for
/// turns. Tiles that already hold snow are left alone.
/// </summary>
public class Winter : Action {

	private GameObject snowpatch;
	private int radius;
	private int turns;

	public Winter(GameObject snowpatch, int radius, int turns, float duration) {
		this.snowpatch = snowpatch;
		this.radius = radius;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Vector3 center = actor.transform.position;
		int snowIndex = EffectIndex.GetIndex(snowpatch);
		for (int y = (int)center.y - radius; y <= (int)center.y + radius; y++) {
			for (int x = (int)center.x - radius; x <= (int)center.x + radius; x++) {
				Vector3 tile = new Vector3(x, y, 0);
				if (!CanSnowOn(level, tile, center, snowIndex)) {
					continue;
				}
				Effect patch = EffectIndex.MakeEffect(snowpatch, tile);
				patch.duration = turns;
				patch.Init(actor, level);
				level.AddEffect(patch);
			}
		}
		return Succeed();
	}

	/// <summary>
	/// A walkable tile within radius (a circle), in the caster's sight, with no snow on it yet.
	/// </summary>
	private bool CanSnowOn(Level level, Vector3 tile, Vector3 center, int snowIndex) {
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
		return pile == null || !pile.Contains(snowIndex);
	}
}
