/*
 * Contract for an action that is bound to an actor, has a cost, and is performed against the
 * action list.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IAction {
    void Bind(Actor actor);
    Actor GetActor();
    ActionResult Perform(List<IAction> actions, GameResult gameResult);
    int Cost();
}
