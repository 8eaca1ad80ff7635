/*
 * Picks the Jorougumo's actions in fight and while wandering from four pooled abilities. In a
 * fight it tries charm, poison and web in that order, skipping any whose status effect already
 * sits on the target, and returns null when none applies. While wandering it sometimes spins a web
 * at random, and uses Enchanted Thread when the cell one step in the direction of a spider-web
 * effect actually holds one. Effect indices are resolved in Start, which must run before either
 * method.
 */
using UnityEngine;

public class JorougumoBrain : MonsterBrain {
    
    public GameObject poison;
    public GameObject immobilized;
    public GameObject charmed;
    public GameObject spiderWeb;

    private TargetingPart targetingPart;
    
    private int poisonEffectIndex;
    private int immobilizedEffectIndex;
    private int charmedEffectIndex;
    private int spiderWebIndex;

    public JorougumoBrain() { }
    
    private void Start() {
        poisonEffectIndex = StatusEffectIndex.GetIndex(poison);
        immobilizedEffectIndex = StatusEffectIndex.GetIndex(immobilized);
        charmedEffectIndex = StatusEffectIndex.GetIndex(charmed);
        spiderWebIndex = EffectIndex.GetIndex(spiderWeb);
        // Built with null arguments and used only for InDirectionOfAnEffect.
        targetingPart = new TargetingPart(null, null);
    }

    public override IAction GetInFightAction(Actor target) {
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);

        // Effects are read from the target here, not from the Jorougumo.
        ActiveEffects activeEffects = target.GetComponent<ActiveEffects>();

        var charm = (CharmAnimated)actionPool.GetAction(3);
        // Charm is never tried on the player; it needs an adjacent target that is not already
        // charmed.
        if (!target.brain.IsPlayer() && !activeEffects.UnderEffect(charmedEffectIndex) && dist == 1f &&
            charm.CanPerform(actor)) {
            charm.Init(TargetingPart.NOT_NEEDED);
            return charm;
        }

        var poisonKiss = (PoisonKissAnimated)actionPool.GetAction(2);
        if (dist == 1f && !activeEffects.UnderEffect(poisonEffectIndex) && poisonKiss.CanPerform(actor)) {
            poisonKiss.Init(TargetingPart.NOT_NEEDED);
            return poisonKiss;
        }

        var spinWeb = (SpinWebAnimated)actionPool.GetAction(1);
        // Targets immune to webs or already immobilized are skipped, and IsValidTarget must accept
        // the target too.
        if (!target.status.isImmuneToSpiderWeb && !activeEffects.UnderEffect(immobilizedEffectIndex) &&
            spinWeb.CanPerform(actor) && spinWeb.IsValidTarget(actor, target)) {
            spinWeb.Init(TargetingPart.NOT_NEEDED);
            return spinWeb;
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        // About one call in a hundred tries a random web.
        if (Random.value < 0.01f) {
            var abilities = actionPool.GetAbilities();
            var web = abilities[0];

            var spinWeb = (SpinWebAnimated)actionPool.GetAction(1);

            // Affordability is checked by hand from slot 0's cost at its level instead of
            // CanPerform, so a learned level (0 or more) and enough SP are all it needs.
            if (web.level >= 0 && web.cost[web.level] <= actor.stats.sp.currentValue) {
                spinWeb.Init(TargetingPart.NOT_NEEDED);
                return spinWeb;
            }
        }

        var enchantedThread = (EnchantedThreadAnimated)actionPool.GetAction(4);
        if (enchantedThread.CanPerform(actor)) {
            // Direction toward a spider-web effect, taken as a 2D offset with z dropped and added
            // to the current position.
            Vector2 dir2D = (Vector2)targetingPart.InDirectionOfAnEffect(actor, spiderWebIndex);
            Vector3 dest = actor.transform.position + new Vector3(dir2D.x, dir2D.y, 0);
            EffectPile piles = actor.game.level.EffectsAt(dest);
            // The null test covers a cell with no effect pile; the thread is used only when the
            // web is really there.
            if (piles != null && piles.Contains(spiderWebIndex)) {
                enchantedThread.Init(TargetingPart.NOT_NEEDED);
                return enchantedThread;
            }
        }

        return null;
    }
}
