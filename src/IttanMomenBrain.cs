/*
 * Chooses the Ittan Momen's fight action by trying four pooled abilities in priority order and
 * returning the first that fits, or null. Most checks read the target's canMelee and canSpecial
 * flags, so a binding is only chosen while the matching flag is still set.
 */
using UnityEngine;

public class IttanMomenBrain : MonsterBrain {

    public IttanMomenBrain() { }

    public override IAction GetInFightAction(Actor target) {
        
        float dist = Vector3.Distance(actor.transform.position, target.transform.position);

        var abilities = actionPool.GetAbilities();
        // Ability slot 3 holds the level for action 4; that level indexes effectRadius below.
        var ultimateBindingAbility = abilities[3];

        // One-Strike Seal
        var ultimateBinding = (UltimateBindingAnimated)actionPool.GetAction(4);
        // Range of the strong seal comes from its level; it is used only on a target that can still
        // melee and use specials.
        if (ultimateBinding.CanPerform(actor) && dist <= ultimateBinding.effectRadius[ultimateBindingAbility.level]
            && target.status.canMelee && target.status.canSpecial) {
            ultimateBinding.Init(TargetingPart.NOT_NEEDED);
            return ultimateBinding;
        }
        
        // Five Word Binding
        var bindingOfSilence = (BindingOfSilenceAnimated)actionPool.GetAction(2);
        // Needs only a target still able to use specials; there is no range check here.
        if (bindingOfSilence.CanPerform(actor) && target.status.canSpecial) {
            bindingOfSilence.Init(TargetingPart.NOT_NEEDED);
            return bindingOfSilence;
        }

        // Three Word Binding
        var bindingOfPeace = (BindingOfPeaceAnimated)actionPool.GetAction(1);
        // Adjacent targets only, and only while they can still melee.
        if (bindingOfPeace.CanPerform(actor) && dist == 1f && target.status.canMelee) {
            bindingOfPeace.Init(TargetingPart.NOT_NEEDED);
            return bindingOfPeace;
        }

        // Shodo
        var warp = (WarpAnimated)actionPool.GetAction(3);
        // Chosen on about half of the turns that qualify: target more than 3 away, and the actor
        // unable to walk but still able to use specials.
        if (warp.CanPerform(actor) && dist > 3f && Random.value < 0.5f && 
            !actor.status.canMove && actor.status.canSpecial) {
            warp.Init(TargetingPart.NOT_NEEDED);
            return warp;
        }

        return null;
    }
}
