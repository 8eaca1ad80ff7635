/*
 * Contract for an FSM state: set up from the previous state, run each turn, producing actions and
 * reacting to movement.
 */
using UnityEngine;

public interface IStateHandler {
    void Init(Actor actor, IStateHandler prevState);
    bool ProcessTurn(Actor actor, FSM fsm);

    IAction GetAction(ActionPool actionPool);

    void OnRegeneratePaths(Actor actor, Vector3 pos);
    void OnPositionChanged(Actor actor);
}
