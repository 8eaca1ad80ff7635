/*
 * The Nopperabou casts Smile when the ability is learned and affordable and its own tile holds a
 * corpse. Both hooks behave identically, and the fight target is ignored. Start resolves the
 * corpse item code.
 */
using UnityEngine;

public class NopperabouBrain : MonsterBrain
{
    public GameObject corpse;

    int corpseIndex;

    public NopperabouBrain() : base() {}

    void Start() {
        corpseIndex = ItemIndex.GetItemCode(corpse);
    }

    public override IAction GetInFightAction(Actor target) {
        Ability create = actionPool.GetAbilities()[0];
        SmileAnimated a_smile = (SmileAnimated) actionPool.GetAction(1);
        // An unlearned ability (level -1) is never used.
        if (create.level >= 0 && create.cost[create.level] <= actor.stats.sp.currentValue) {
            // Only the actor's own tile is checked. A null pile means no items lie there.
            Pile pile = actor.game.level.ItemsAt(actor.transform.position);
            if (pile != null && pile.Contains(corpseIndex)) {
                a_smile.Init();
                return a_smile;
            }
        }
        return null;
    }

    public override IAction GetWanderingAction() {
        Ability create = actionPool.GetAbilities()[0];
        SmileAnimated a_smile = (SmileAnimated) actionPool.GetAction(1);
        // Same conditions as the fight hook.
        if (create.level >= 0 && create.cost[create.level] <= actor.stats.sp.currentValue) {
            Pile pile = actor.game.level.ItemsAt(actor.transform.position);
            if (pile != null && pile.Contains(corpseIndex)) {
                a_smile.Init();
                return a_smile;
            }
        }
        return null;
    }

}
