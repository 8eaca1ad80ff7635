/*
 * Places a hole effect on the actor's tile, giving it the hit-point dice, buff amount and buff
 * duration. When scaling is on, the actor's ability scaling number is first added to both the hp
 * dice shift and the buff.
 */
using UnityEngine;

public class Burrow : Action {

	private GameObject hole;
	private Dice hp;
	private int buff;
	private int buffDuration;
	private bool scales;

	public Burrow (GameObject hole, Dice hp, int buff, int buffDuration, bool scales, float duration) {
		this.hole = hole;
		this.hp = hp;
		this.buff = buff;
		this.buffDuration = buffDuration;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform () {
		if (scales) {
			int extraHp = actor.characterProgression.AbilityScalingNumber();
			hp = new Dice(hp);
			hp.shift += extraHp;
			buff += extraHp;
		}
		Level level = actor.game.level;
		Hole holeObj = (Hole)EffectIndex.MakeEffect(hole, actor.transform.position);
		holeObj.Init(actor, hp, buff, buffDuration, level);
		level.AddEffect(holeObj);
		return Succeed();
	}

}
