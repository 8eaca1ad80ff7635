using UnityEngine;

/// <summary>
/// Makes a Hibiki on the placement, on the caster's side, for lifetime turns.
/// </summary>
public class KiEcho : Action {

	public Vector2 placement;

	private GameObject hibikiPrefab;
	private int damage;
	private int lifetime;

	public KiEcho(GameObject hibikiPrefab, int damage, int lifetime, float duration) {
		this.hibikiPrefab = hibikiPrefab;
		this.damage = damage;
		this.lifetime = lifetime;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = game.level;
		Actor echo = YokaiIndex.MakeYokai(hibikiPrefab, placement);
		echo.characterProgression.SetLevel(actor.characterProgression.level);
		// The echo takes the caster's side itself (team 3 for the player's, 4 for a monster's).
		echo.GetComponent<HibikiBrain>().Init(actor, damage, lifetime);
		echo.InitOnLevel(game, level, placement);
		return Succeed();
	}
}
