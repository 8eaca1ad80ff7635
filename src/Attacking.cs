using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fights the nearest hostile in sight with the brain's fight action, or by walking into it.
/// Losing sight of every hostile ends the fight ("targetLost").
/// </summary>
public class Attacking : Dormant {

    private static string KEY = "attacking_last_seen";

    /// <summary>
    /// Where the target was last seen; Searching starts from here.
    /// </summary>
    public Vector3 lastSeenPosition;
    private IAction action;

    public Attacking() { }

    public override void Init(Actor actor, IStateHandler prevState) {
        lastSeenPosition = actor.transform.position;
    }

    public override bool ProcessTurn(Actor actor, FSM fsm) {
        List<Actor> hostiles = actor.VisibleHostiles();
        if (hostiles.Count == 0) {
            fsm.MoveNext(AIEvents.targetLost);
            return true;
        }

        Actor target = hostiles[0];
        lastSeenPosition = target.transform.position;
        action = actor.brain.GetInFightAction(target);
        if (action == null) {
            action = Engage(actor, target);
        }
        return false;
    }

    public override IAction GetAction(ActionPool actionPool) {
        return action;
    }

    public override void SaveToDictionary(Dictionary<string, object> dictionary) {
        dictionary.Add(KEY, new float[] { lastSeenPosition.x, lastSeenPosition.y });
    }

    public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
        object o;
        if (dictionary.TryGetValue(KEY, out o)) {
            float[] position = (float[])o;
            lastSeenPosition = new Vector3(position[0], position[1]);
        }
    }
}
