using UnityEngine;

/// <summary>
/// Gives the bearer another look, the form sprite, until the effect is removed. The look is not
/// saved, so it is put on by every apply, restored or not; a revived body gets it the same way.
/// </summary>
public class Shapeshifted : StatusEffect {
	public Sprite form;

	private SpriteRenderer puppetRenderer;
	private Animator puppetAnimator;
	private Sprite ownSprite;

	public override void Apply(bool restored) {
		base.Apply(restored);
		puppetRenderer = actor.puppet.GetComponentInChildren<SpriteRenderer>();
		ownSprite = puppetRenderer.sprite;
		puppetRenderer.sprite = form;
		// The animator would draw the own look again.
		puppetAnimator = actor.puppet.GetComponentInChildren<Animator>();
		if (puppetAnimator != null) {
			puppetAnimator.enabled = false;
		}
	}

	public override void UnApply(bool restored) {
		base.UnApply(restored);
		puppetRenderer.sprite = ownSprite;
		if (puppetAnimator != null) {
			puppetAnimator.enabled = true;
		}
	}
}
