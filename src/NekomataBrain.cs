/*
 * Chooses the Nekomata's turns. In a fight it tries four abilities in order, returning the first
 * that is learned, affordable and applicable: dead playthings when any bone pile is in view, curse
 * on an uncursed target, fire on a target not already burning with a clear shooting line, then
 * demon form when off cooldown. While wandering it only tries dead playthings. Each ability slot
 * pairs with the pooled action one index higher.
 */
using UnityEngine;

public class NekomataBrain : MonsterBrain
{
    public GameObject onFire;
    public GameObject cursed;
    public GameObject pileOfBones;

    int onFireEffectIndex;
    int cursedEffectIndex;
    int pileOfBonesIndex;

    public NekomataBrain() : base() {}

    void Start() {
        onFireEffectIndex = StatusEffectIndex.GetIndex(onFire);
        cursedEffectIndex = StatusEffectIndex.GetIndex(cursed);
        pileOfBonesIndex = ItemIndex.GetItemCode(pileOfBones);
    }

    public override IAction GetInFightAction(Actor target) {
        int currentSp = actor.stats.sp.currentValue;

        Ability[] abilities = actionPool.GetAbilities();

        ActiveEffects targetEffects = target.GetComponent<ActiveEffects>();

        Ability deadPlaythings = abilities[2];
        DeadPlaythingsAnimated a_deadplaythings = (DeadPlaythingsAnimated) actionPool.GetAction(3);
        // Checking for level -1 first keeps the cost lookup in bounds.
        if (deadPlaythings.level >= 0 && deadPlaythings.cost[deadPlaythings.level] <= currentSp) {
            bool needsDeadPlaythings = false;
            // Scans every item pile in the field of view and stops at the first one holding bones.
            foreach (Pile pile in actor.ItemsInFov()) {
                if (pile.Contains(pileOfBonesIndex)) {
                    needsDeadPlaythings = true;
                    break;
                }
            }

            if (needsDeadPlaythings) {
                a_deadplaythings.Init();
                return a_deadplaythings;
            }
        }

        Ability curse = abilities[1];
        CurseAnimated a_curse = (CurseAnimated) actionPool.GetAction(2);
        // Curse checks neither distance nor line of sight, only SP and whether the target is
        // already cursed.
        if (curse.level >= 0 && curse.cost[curse.level] <= currentSp &&
            !targetEffects.UnderEffect(cursedEffectIndex)) {
            a_curse.Init(TargetingPart.NOT_NEEDED);
            return a_curse;
        }

        Ability conjure = abilities[0];
        ConjureFireAnimated a_conjure = (ConjureFireAnimated) actionPool.GetAction(1);
        if (conjure.level >= 0 && conjure.cost[conjure.level] <= currentSp &&
            !targetEffects.UnderEffect(onFireEffectIndex) &&
            Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position, actor.fov.size, actor.game.level)) {
            a_conjure.Init(TargetingPart.NOT_NEEDED);
            return a_conjure;
        }

        Ability demon = abilities[3];
        DemonFormAnimated a_demon = (DemonFormAnimated) actionPool.GetAction(4);
        // Demon form comes last, so it is taken only when no other ability qualified this turn.
        if (demon.level >= 0 && demon.cost[demon.level] <= currentSp && demon.activeCooldown == 0) {
            a_demon.Init(TargetingPart.NOT_NEEDED);
            return a_demon;
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        // Same bone-pile check as in a fight, reading SP directly from the stats.
        Ability deadPlaythings = actionPool.GetAbilities()[2];
        DeadPlaythingsAnimated a_deadplaythings = (DeadPlaythingsAnimated) actionPool.GetAction(3);
        if (deadPlaythings.level >= 0 && deadPlaythings.cost[deadPlaythings.level] <= actor.stats.sp.currentValue) {
            bool needsDeadPlaythings = false;
            foreach (Pile pile in actor.ItemsInFov()) {
                if (pile.Contains(pileOfBonesIndex)) {
                    needsDeadPlaythings = true;
                    break;
                }
            }

            if (needsDeadPlaythings) {
                a_deadplaythings.Init();
                return a_deadplaythings;
            }
        }

        return null;
    }
}
