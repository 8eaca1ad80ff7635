/*
 * Picks Hanya's fight action by trying four pooled abilities in a fixed priority order and
 * returning the first whose conditions hold, or null when none applies. Status-effect indices are
 * resolved once in Start from the assigned prefabs, so Start must run before the first fight
 * decision. Each UnderEffect check reads the Hanya's own ActiveEffects, not the target's.
 */
using UnityEngine;

public class HanyaBrain : MonsterBrain {

    public GameObject ironMaiden;
    public GameObject shinigamiMask;

    /// <summary>
    /// Resolved from the prefabs in Start and used as keys for UnderEffect on this actor.
    /// </summary>
    private int ironMaidenEffectIndex;
    private int shinigamiMaskEffectIndex;

    private ActiveEffects activeEffects;
    
    public HanyaBrain() { }

    private void Start() {
        ironMaidenEffectIndex = StatusEffectIndex.GetIndex(ironMaiden);
        shinigamiMaskEffectIndex = StatusEffectIndex.GetIndex(shinigamiMask);
        activeEffects = GetComponent<ActiveEffects>();
    }

    public override IAction GetInFightAction(Actor target) {
        
        // Straight-line distance; with whole-number positions, exactly 1 means an orthogonal
        // neighbour, since a diagonal one is about 1.41 away.
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);

        // Spirit Shuriken
        var spiritShuriken = (SpiritShurikenAnimated)actionPool.GetAction(1);
        // Thrown only when the target is not adjacent and a clear shooting line within the actor's
        // field of view reaches it.
        if (spiritShuriken.CanPerform(actor) && dist > 1f && 
            Brezenham.CanMakeShootingLine(actor.transform.position, target.transform.position,
                actor.fov.size, actor.game.level)) {
            spiritShuriken.Init(TargetingPart.NOT_NEEDED);
            return spiritShuriken;
        }

        // Silken Moon
        var ironMaiden = (IronMaidenAnimated)actionPool.GetAction(2);
        // Taken on any missing HP, but not while its own status effect is still running, so it is
        // not recast on top of itself.
        if (ironMaiden.CanPerform(actor) && actor.stats.hp.currentValue < actor.stats.hp.maximumValue &&
            !activeEffects.UnderEffect(ironMaidenEffectIndex)) {
            ironMaiden.Init();
            return ironMaiden;
        }

        // Soundless Sound
        var syphonSpirit = (SyphonSpiritAnimated)actionPool.GetAction(3);
        // Adjacent only, when own SP is below half its maximum and the target has at least 2 SP;
        // e.g. with a maximum of 20, 9 SP qualifies and 10 does not.
        if (syphonSpirit.CanPerform(actor) && dist == 1f && actor.stats.sp.currentValue < actor.stats.sp.maximumValue / 2 &&
            target.stats.sp.currentValue > 1) {
            syphonSpirit.Init(TargetingPart.NOT_NEEDED);
            return syphonSpirit;
        }
        
        // Shinigami Mask
        var shinigamiMask = (ShinigamiMaskAnimated)actionPool.GetAction(4);
        // Last option, below half HP, again skipped while its effect is active.
        if (shinigamiMask.CanPerform(actor) && 
            actor.stats.hp.currentValue < actor.stats.hp.maximumValue / 2 &&
            !activeEffects.UnderEffect(shinigamiMaskEffectIndex)) {
            shinigamiMask.Init();
            return shinigamiMask;
        }

        // No ability fits this turn.
        return null;
    }
}
