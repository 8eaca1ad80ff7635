using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lies in wait: on its first turn the monster takes the brain's ambush action (if it has one),
/// then rests until a hostile comes into sight ("targetFound").
/// </summary>
public class Ambush : Dormant {

    private static string KEY = "ambush_begun";

    private bool begun;
    private IAction action;

    public Ambush() { }

    public override void Init(Actor actor, IStateHandler prevState) {
        begun = false;
    }

    public override bool ProcessTurn(Actor actor, FSM fsm) {
        if (actor.CanSeeHostiles()) {
            fsm.MoveNext(AIEvents.targetFound);
            return true;
        }

        action = null;
        if (!begun) {
            begun = true;
            MonsterBrain brain = actor.brain as MonsterBrain;
            if (brain != null) {
                action = brain.GetBeginAmbushAction();
            }
        }
        return false;
    }

    public override IAction GetAction(ActionPool actionPool) {
        return action != null ? action : new RestAction();
    }

    public override void SaveToDictionary(Dictionary<string, object> dictionary) {
        dictionary.Add(KEY, begun);
    }

    public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
        object o;
        if (dictionary.TryGetValue(KEY, out o)) {
            begun = (bool)o;
        }
    }
}
