/*
 * Chooses the Kamaitachi's fight action from four pooled abilities in priority order: two adjacent
 * attacks first, then Medicine, then Tatsumaki, returning null when none fits. The haste index and
 * its own ActiveEffects are cached in Start.
 */
using UnityEngine;

public class KamaitachiBrain : MonsterBrain {

    public GameObject hastedEffect;

    private int hastedEffectIndex;

    private ActiveEffects activeEffects;

    public KamaitachiBrain() { }
    
    private void Start() {
        hastedEffectIndex = StatusEffectIndex.GetIndex(hastedEffect);
        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);

        var hamstring = (HamstringAnimated)actionPool.GetAction(1);
        // Hamstring only while the target can still move; Lingchi below is the adjacent fallback.
        if (dist == 1f && target.status.canMove && hamstring.CanPerform(actor)) {
            hamstring.Init(TargetingPart.NOT_NEEDED);
            return hamstring;
        }

        var lingchi = (LingchiAnimated)actionPool.GetAction(2);
        if (dist == 1f && lingchi.CanPerform(actor)) {
            lingchi.Init(TargetingPart.NOT_NEEDED);
            return lingchi;
        }
        
        var abilities = actionPool.GetAbilities();
        var medicine = abilities[2];

        var medicineAction = (MedicineAnimated)actionPool.GetAction(3);
        if (medicineAction.CanPerform(actor)) {
            // Taken below half HP, e.g. 9 of 20, or from ability level 2 on whenever any negative
            // status effect is present.
            if (actor.stats.hp.currentValue < actor.stats.hp.maximumValue / 2 ||
                (medicine.level > 1 && actor.GetComponent<ActiveEffects>().UnderNegativeStatusEffects())) {
                medicineAction.Init(null);
                return medicineAction;
            }
        }
        
        var tatsumaki = (TatsumakiAnimated)actionPool.GetAction(4);
        if (tatsumaki.CanPerform(actor)) {
            // Used whenever the actor is not hasted, and while hasted only if the target is closer
            // than 2.
            if (!activeEffects.UnderEffect(hastedEffectIndex) || dist < 2f) {
                tatsumaki.Init(null);
                return tatsumaki;
            }
        }

        return null;
    }
}
