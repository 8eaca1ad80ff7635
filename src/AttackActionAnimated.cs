/*
 * Builds the AttackAction from the defender index in args[0] and takes its duration from the
 * Attack clip.
 */
using UnityEngine;

public class AttackActionAnimated : AnimatedAction {

    private const string TRIGGER = "Attack";

    public override void Init(params object[] args)
    {
        this.animationTrigger = TRIGGER;
        this.action = new AttackAction((int)args[0]);
        this.action.duration = FindActionDuration(TRIGGER);
    }
}
