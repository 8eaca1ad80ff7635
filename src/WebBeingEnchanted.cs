/*
 * When its finish step runs, this Effect removes a spider web effect at its position and replaces
 * it with an enchanted web. The new web is built from the settings stored by Init.
 */
using UnityEngine;
using BasicTools;

public class WebBeingEnchanted : Effect {
	public GameObject enchantedSpiderWeb;
	int stuckFor;
	Dice poisonDamage;
	int poisonDuration;
	int charmedDuration;
	int durability;
	int spiderWebEffectIndex;

	public WebBeingEnchanted () {
	}

	public void Init (Actor creator, int spiderWebEffectIndex, int durability, int stuckFor, Dice poisonDamage, int poisonDuration, int charmedDuration, Level level) {
		Init(creator, level);
		this.spiderWebEffectIndex = spiderWebEffectIndex;
		this.durability = durability;	
		this.stuckFor = stuckFor;
		this.poisonDamage = poisonDamage;
		this.poisonDuration = poisonDuration;
		this.charmedDuration = charmedDuration;

	}
		
	
	public override void OnFinishFinish () {		
		EffectPile effectPile = level.EffectsAt(transform.position);
		// Uses the index given to Init to remove the plain web from the pile at this position,
		// before the enchanted web is added to the level.
		effectPile.RemoveEffect(spiderWebEffectIndex);
		EnchantedSpiderWeb webInstance = EffectIndex.MakeEffect(enchantedSpiderWeb, transform.position).GetComponent<EnchantedSpiderWeb>();
		// This Init takes durability after charmedDuration, while this class's Init takes it
		// second.
		webInstance.Init(creator, stuckFor, poisonDamage, poisonDuration, charmedDuration, durability, level);
		level.AddEffect(webInstance);
	}
}
