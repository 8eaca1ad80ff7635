/*
 * Chooses the Karakasa's actions around an umbrellized status effect, during which it only rests.
 * In a fight that effect ends once the target comes within 2, after which Taste, Glide and Kaiten
 * are tried in order, returning null when none fits. While wandering, and at the start of an
 * ambush, it casts the spell in action 3 whenever slot 2's ability is learned and affordable.
 * Effect indices and its own ActiveEffects are cached in Start.
 */
using UnityEngine;

public class KarakasaBrain : MonsterBrain {

    public GameObject paralyzed;
    public GameObject umbrellized;

    private int paralyzedEffectIndex;
    private int umbrellizedEffectIndex;

    private ActiveEffects activeEffects;
    
    public KarakasaBrain() { }
    
    private void Start() {
        paralyzedEffectIndex = StatusEffectIndex.GetIndex(paralyzed);
        umbrellizedEffectIndex = StatusEffectIndex.GetIndex(umbrellized);
        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);
        Ability[] abilities = actionPool.GetAbilities();

        if (activeEffects.UnderEffect(umbrellizedEffectIndex)) {
            // The effect is removed when the target is closer than 2, but this turn is still spent
            // resting; normal choices resume on the next call.
            if (dist < 2) {
                activeEffects.RemoveStatusEffect(umbrellizedEffectIndex);
                activeEffects.UpdateEffects();
            }
            return new RestAction();
        }

        // Taste
        var taste = (TasteAnimated)actionPool.GetAction(1);
        // Taste only on an adjacent target that is not already paralyzed, read from the target's
        // own effects.
        if (taste.CanPerform(actor) && dist == 1 && !target.GetComponent<ActiveEffects>().UnderEffect(paralyzedEffectIndex)) {
            taste.Init(TargetingPart.NOT_NEEDED);
            return taste;
        }

        // Glide
        var glideAbility = abilities[1];
        var glide = (GlideAnimated)actionPool.GetAction(2);
        // Glide reaches from 2 up to the range for its current level, with the same range passed
        // as the line length; e.g. range 4 allows targets 2 to 4 away.
        if (glide.CanPerform(actor) && dist >= 2 && dist <= glide.range[glideAbility.level] && 
            Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position,
                glide.range[glideAbility.level], actor.game.level)) {
            glide.Init(TargetingPart.NOT_NEEDED);
            return glide;
        }

        // Kaiten
        var kaiten = (KaitenAnimated)actionPool.GetAction(4);
        // Kaiten covers distances under 2, which includes diagonal neighbours at about 1.41, and
        // also skips paralyzed targets.
        if (kaiten.CanPerform(actor) && dist < 2f && !target.GetComponent<ActiveEffects>().UnderEffect(paralyzedEffectIndex)) {
            kaiten.Init(TargetingPart.NOT_NEEDED);
            return kaiten;
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        if (activeEffects.UnderEffect(umbrellizedEffectIndex)) {
            return new RestAction();
        }

        var spellCasting = actionPool.GetAbilities()[2];
        // No random gate or cooldown check: every wandering turn with enough SP casts the spell.
        if (spellCasting.level >= 0 && spellCasting.cost[spellCasting.level] <= actor.stats.sp.currentValue) {
            var karakasaSpell = actionPool.GetAction(3);
            karakasaSpell.Init(null);
            return karakasaSpell;
        }

        return null;
    }

    public override IAction GetInSearchAction() {
        if (activeEffects.UnderEffect(umbrellizedEffectIndex)) {
            return new RestAction();
        }

        return null;
    }

    public override IAction GetBeginAmbushAction() {
        // Same check and spell as in GetWanderingAction.
        var spellCasting = actionPool.GetAbilities()[2];
        if (spellCasting.level >= 0 && spellCasting.cost[spellCasting.level] <= actor.stats.sp.currentValue) {
            var karakasaSpell = actionPool.GetAction(3);
            karakasaSpell.Init(null);
            return karakasaSpell;
        }

        return null;
    }
}
