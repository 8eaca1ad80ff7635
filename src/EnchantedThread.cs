/*
 * Turns the spider web on position into an enchanted web that carries poison and charm from the
 * caster's other abilities. Both lengths come from fixed slots in the caster's action pool, each
 * adding extension, and stay zero when that ability is unlearned. A visible caster spawns an
 * animated enchanting effect that receives all the values; otherwise the plain web is swapped for
 * an enchanted one in the level directly.
 */
using UnityEngine;

public class EnchantedThread : Action {
	public Vector2 position;
	public int stuckFor;
	private int spiderWebEffectIndex;
	private GameObject webEnchantingEffect;
	private GameObject enchantedSpiderWeb;
	private int extension;
	private int durability;

	public EnchantedThread(int spiderWebEffectIndex, GameObject webEnchantingEffect, GameObject enchantedSpiderWeb, int extension, int durability, float duration) {
		this.spiderWebEffectIndex = spiderWebEffectIndex;
		this.webEnchantingEffect = webEnchantingEffect;
		this.enchantedSpiderWeb = enchantedSpiderWeb;
		this.extension = extension;
		this.durability = durability;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Level level = actor.game.level;
		Ability[] abilities = actor.actionPool.GetAbilities();
		// Determine the intensity of the poison damage
		Dice damage = null;
		int poisonDuration = 0;
		// actions slot 2 must be a PoisonKissAnimated, read only when abilities[1] has level 0 or
		// more; otherwise damage stays null and poisonDuration 0. With count 3 and extension 2,
		// poison lasts 5.
		Ability poisonKiss = abilities[1];
		if(poisonKiss.level >= 0) {
			PoisonKissAnimated poisonKissAction = (PoisonKissAnimated)actor.actionPool.actions[2];
			damage = poisonKissAction.damage[poisonKiss.level];
			poisonDuration = poisonKissAction.count[poisonKiss.level] + extension;
		}
		// Determine the length of the charm
		int charmDuration = 0;
		// Likewise, actions slot 3 must be a CharmAnimated, read only when abilities[2] is
		// learned.
		Ability charm = abilities[2];
		if(charm.level >= 0) {
			CharmAnimated charmAction = (CharmAnimated)actor.actionPool.actions[3];
			charmDuration = charmAction.count[charm.level] + extension;
		}
		// Create the visual effect
		if(actor.visibility.playerVisible) {
			GameObject effectObj = Object.Instantiate(webEnchantingEffect, position, Quaternion.identity);
			WebBeingEnchanted webEnchantedEffect = effectObj.GetComponent<WebBeingEnchanted>();
			webEnchantedEffect.Init(actor, spiderWebEffectIndex, durability, stuckFor, damage, poisonDuration, charmDuration, level);
			webEnchantedEffect.spriteRenderer.enabled = level.IsPlayerVisible(position);
		}
		else {
			// Remove any existing web effect straight from the game model
			if(position == Vector2.zero) {
				return Succeed();
			}
			EffectPile effectPile = level.EffectsAt(position);
			effectPile.RemoveEffect(spiderWebEffectIndex);
			// Add the new effect
			Component effectObj = EffectIndex.MakeEffect(enchantedSpiderWeb, position);
			EnchantedSpiderWeb enchanted = effectObj.GetComponent<EnchantedSpiderWeb>();
			enchanted.Init(actor, stuckFor, damage, poisonDuration, charmDuration, durability, level);
			level.AddEffect(enchanted);
		}
		return Succeed();
	}
}
