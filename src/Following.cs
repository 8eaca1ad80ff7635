using UnityEngine;

/// <summary>
/// Keeps close to the brain's master (MonsterBrain.masterIndex) and fights hostiles that come
/// next to it. Without a living master on the floor the monster goes back to wandering.
/// </summary>
public class Following : Dormant {

    /// <summary>
    /// Steps from the master within which the follower stays put.
    /// </summary>
    public const int KEEP_CLOSE = 2;

    private IAction action;

    public Following() { }

    public override bool ProcessTurn(Actor actor, FSM fsm) {
        MonsterBrain brain = actor.brain as MonsterBrain;
        Actor master = brain == null ? null : actor.game.level.GetActorByIndex(brain.masterIndex);
        if (master == null || master.status.isDead) {
            fsm.SetCurrentState(AIStates.wandering);
            return true;
        }

        foreach (Actor hostile in actor.VisibleHostiles()) {
            if (Distance(actor.transform.position, hostile.transform.position) == 1) {
                action = actor.brain.GetInFightAction(hostile);
                if (action == null) {
                    action = Engage(actor, hostile);
                }
                return false;
            }
        }

        action = Distance(actor.transform.position, master.transform.position) > KEEP_CLOSE
            ? StepTowards(actor, master.transform.position)
            : new RestAction();
        return false;
    }

    public override IAction GetAction(ActionPool actionPool) {
        return action;
    }
}
