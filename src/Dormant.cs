using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state a monster starts in: asleep, resting each turn. Seeing a hostile wakes it
/// ("wokeUp"), and so may chance. Also the base of the other states, with the shared way of
/// stepping towards a place.
/// </summary>
public class Dormant : IStateHandler, IPersistent {

    /// <summary>
    /// Chance per turn that a sleeping monster wakes up by itself.
    /// </summary>
    protected const float WAKE_UP_CHANCE = 0.05f;

    public Dormant() { }

    public virtual void Init(Actor actor, IStateHandler prevState) {
    }

    public virtual bool ProcessTurn(Actor actor, FSM fsm) {
        if (actor.CanSeeHostiles() || Random.value < WAKE_UP_CHANCE) {
            fsm.MoveNext(AIEvents.wokeUp);
            return true;
        }
        return false;
    }

    public virtual IAction GetAction(ActionPool actionPool) {
        return new RestAction();
    }

    public virtual void OnRegeneratePaths(Actor actor, Vector3 pos) {
    }

    public virtual void OnPositionChanged(Actor actor) {
    }

    public virtual void SaveToDictionary(Dictionary<string, object> dictionary) {
    }

    public virtual void LoadFromDictionary(Dictionary<string, object> dictionary) {
    }

    /// <summary>
    /// Steps along a path to the destination, or towards the nearest place to it when it cannot be
    /// reached; rests when there is no step to take or the actor cannot move.
    /// </summary>
    protected static IAction StepTowards(Actor actor, Vector3 destination) {
        if (!actor.status.canMove) {
            return new RestAction();
        }
        Vector3[] path = PathFinder.FindPathOrGetClose(actor.game.level, actor, actor.transform.position, destination);
        if (path.Length == 0) {
            return new RestAction();
        }
        return new WalkAction(path[0] - actor.transform.position);
    }

    /// <summary>
    /// Walking into an adjacent target attacks it, or rests when the actor can't fight (paralysed,
    /// asleep, pacified); a farther one is approached.
    /// </summary>
    protected static IAction Engage(Actor actor, Actor target) {
        Vector3 offset = target.transform.position - actor.transform.position;
        if (Distance(actor.transform.position, target.transform.position) == 1) {
            return actor.status.canMelee ? new WalkAction(offset) : new RestAction();
        }
        return StepTowards(actor, target.transform.position);
    }

    /// <summary>
    /// Steps needed on the grid, where moves are horizontal or vertical.
    /// </summary>
    protected static int Distance(Vector3 a, Vector3 b) {
        return (int)(Mathf.Abs(a.x - b.x) + Mathf.Abs(a.y - b.y));
    }
}
