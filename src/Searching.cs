/*
 * Runs a search after a fight. Init takes the spot from a previous Attacking state. Each
 * ProcessTurn either hands the FSM a transition or picks an action, and GetAction returns that
 * pick, so ProcessTurn must run first. The spot and the countdown are saved together in one float
 * array.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Goes to where the target was last seen and waits there. Seeing a hostile again resumes the
/// fight ("targetFound"); after PATIENCE turns without one the target is forgotten
/// ("targetForgotten").
/// </summary>
public class Searching : Dormant {

    private static string KEY = "searching";
    public const int PATIENCE = 10;

    private Vector3 lastSeenPosition;
    private int turnsLeft;
    private IAction action;

    public Searching() { }

    public override void Init(Actor actor, IStateHandler prevState) {
        Attacking attacking = prevState as Attacking;
        lastSeenPosition = attacking != null ? attacking.lastSeenPosition : actor.transform.position;
        turnsLeft = PATIENCE;
    }

    public override bool ProcessTurn(Actor actor, FSM fsm) {
        if (actor.CanSeeHostiles()) {
            fsm.MoveNext(AIEvents.targetFound);
            return true;
        }
        // The post-decrement means that, starting from PATIENCE 10, the checks see 10 down to 1
        // and keep searching, so the 11th call sees 0 and forgets the target.
        if (turnsLeft-- <= 0) {
            fsm.MoveNext(AIEvents.targetForgotten);
            return true;
        }

        action = actor.brain.GetInSearchAction();
        // An action from the brain comes first; otherwise the actor rests on the spot or steps
        // toward it.
        if (action == null) {
            action = actor.transform.position == lastSeenPosition ? new RestAction() : StepTowards(actor, lastSeenPosition);
        }
        return false;
    }

    public override IAction GetAction(ActionPool actionPool) {
        return action;
    }

    public override void SaveToDictionary(Dictionary<string, object> dictionary) {
        dictionary.Add(KEY, new float[] { lastSeenPosition.x, lastSeenPosition.y, turnsLeft });
    }

    public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
        object o;
        if (dictionary.TryGetValue(KEY, out o)) {
            float[] saved = (float[])o;
            // z is not saved, so it loads as 0; turnsLeft goes through the array as a float.
            lastSeenPosition = new Vector3(saved[0], saved[1]);
            turnsLeft = (int)saved[2];
        }
    }
}
