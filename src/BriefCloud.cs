using UnityEngine;
using System.Collections;

/// <summary>
/// A puff (the fire breath leaves one on each tile it burns) that vanishes lifespan seconds after
/// Init. It only shows; whoever made it deals any damage.
/// </summary>
public class BriefCloud : Effect {
	public float lifespan;

	public override void Init(Actor creator, Level level) {
		base.Init(creator, level);
		StartCoroutine(Vanish());
	}

	private IEnumerator Vanish() {
		yield return new WaitForSeconds(lifespan);
		OnFinish();
	}
}
