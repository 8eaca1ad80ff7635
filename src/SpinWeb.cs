using UnityEngine;

/// <summary>
/// Lays a spider web on the placement tile; whoever stands there is caught at once.
/// </summary>
public class SpinWeb : Action {
	public Vector2 placement;

	private GameObject spiderWeb;
	private int stuckFor;

	public SpinWeb(GameObject spiderWeb, int stuckFor, float duration) {
		this.spiderWeb = spiderWeb;
		this.stuckFor = stuckFor;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		SpiderWeb web = (SpiderWeb)EffectIndex.MakeEffect(spiderWeb, placement);
		web.Init(stuckFor, level);
		level.AddEffect(web);
		// The web lands on its catch, so it does not wait for the level's tick to hold it.
		Actor victim = level.ActorAt(placement);
		if (victim != null) {
			web.Affect(victim);
		}
		return Succeed();
	}
}
