using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays smoke clouds on the user's tile and on the trajectory's tiles, on open ground only and
/// never a second cloud on a tile. Door tiles are left clear, as a door sets its own sight.
/// </summary>
public class Smokescreen : Action {
	public Vector2[] trajectory;

	private GameObject smokeCloud;
	private int turns;

	public Smokescreen(GameObject smokeCloud, int turns, float duration) {
		this.smokeCloud = smokeCloud;
		this.turns = turns;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		int smokeCloudIndex = EffectIndex.GetIndex(smokeCloud);

		List<Vector3> tiles = new List<Vector3> { actor.transform.position };
		foreach (Vector2 tile in trajectory) {
			tiles.Add(tile);
		}

		foreach (Vector3 tile in tiles) {
			EffectPile effects = level.EffectsAt(tile);
			if (!level.mapLayer[(int)tile.y, (int)tile.x].traversable || level.doorsByTile.ContainsKey(tile) ||
					(effects != null && effects.Contains(smokeCloudIndex))) {
				continue;
			}
			SmokeCloud cloud = (SmokeCloud)EffectIndex.MakeEffect(smokeCloud, tile);
			cloud.Init(actor, turns, level);
			level.AddEffect(cloud);
		}
		return Succeed();
	}
}
