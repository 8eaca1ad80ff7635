/*
 * Chooses the Mouryou's turns. Whenever it is below full HP, it first eats the first HP-restoring
 * food found on its own tile, both in a fight and while wandering. Otherwise the fight hook tries
 * slash, sprint and lifesteal in that order. Start caches the effect indices and components the
 * hooks depend on.
 */
using System.Linq;
using UnityEngine;

public class MouryouBrain : MonsterBrain
{
    public GameObject bleeding;
    public GameObject burrowed;
    public GameObject sprinting;

    private int bleedingEffectIndex;
    private int sprintingEffectIndex;
    private ActiveEffects activeEffects;
    private MouryouCorpseEating mouryouCorpseEating;

    public MouryouBrain() : base() {}

    void Start() {
        bleedingEffectIndex = StatusEffectIndex.GetIndex(bleeding);
        sprintingEffectIndex = StatusEffectIndex.GetIndex(sprinting);

        activeEffects = GetComponent<ActiveEffects>();
        mouryouCorpseEating = GetComponent<MouryouCorpseEating>();
    }

    public override IAction GetInFightAction(Actor target) {
        // The first pile item whose index is in the food list wins. A null pile means nothing lies
        // on the tile.
        if (actor.stats.hp.currentValue < actor.stats.hp.maximumValue) {
            Pile pile = actor.game.level.ItemsAt(actor.transform.position);
            if (pile != null) {
                foreach (Item item in pile.GetItems()) {
                    if (mouryouCorpseEating.hpRestoringFoodIds.Contains(item.itemIndex)) {
                        return new ConsumeAction(item.GetComponent<Edible>());
                    }
                }
            }
        }

        // Euclidean distance: an orthogonal neighbour is exactly 1 and a diagonal neighbour about
        // 1.414, so the distance == 1 tests below apply only to orthogonal neighbours.
        float distance = Vector3.Distance(actor.transform.position, target.transform.position);

        SlashAnimated a_slash = (SlashAnimated) actionPool.GetAction(1);
        // Slash is skipped when the target is already bleeding, which leaves lifesteal as the
        // adjacent option.
        if (a_slash.CanPerform(actor) && distance == 1 && !target.GetComponent<ActiveEffects>().UnderEffect(bleedingEffectIndex)) {
            a_slash.Init(TargetingPart.NOT_NEEDED);
            return a_slash;
        }

        SprintAnimated a_sprint = (SprintAnimated) actionPool.GetAction(2);
        // Sprint closes the gap when the target is not orthogonally adjacent, and is not reused
        // while the sprinting effect lasts.
        if (a_sprint.CanPerform(actor) && distance > 1 && !activeEffects.UnderEffect(sprintingEffectIndex)) {
            a_sprint.Init();
            return a_sprint;
        }

        LifestealAnimated a_lifesteal = (LifestealAnimated) actionPool.GetAction(4);
        if (a_lifesteal.CanPerform(actor) && distance == 1) {
            a_lifesteal.Init(TargetingPart.NOT_NEEDED);
            return a_lifesteal;
        }

        return null;
    }

    public override IAction GetWanderingAction() {
        if (actor.stats.hp.currentValue < actor.stats.hp.maximumValue) {
            Pile pile = actor.game.level.ItemsAt(actor.transform.position);
            if (pile != null) {
                foreach (Item item in pile.GetItems()) {
                    if (mouryouCorpseEating.hpRestoringFoodIds.Contains(item.itemIndex)) {
                        return new ConsumeAction(item.GetComponent<Edible>());
                    }
                }
            }
        }

        return null;
    }
}
