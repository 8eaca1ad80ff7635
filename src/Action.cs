/*
 * Base for plain game-logic actions. Bind attaches the acting actor and its game. Perform stores
 * the action list and result, sets the blocking time to this action's duration and runs the
 * subclass's OnPerform. Alternate binds a replacement action to the same actor.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Action : IAction {

    public Actor actor;
    public float duration;

    /// <summary>
    /// When AnimatedAction.OnDelayedPerform calls OnPerform directly, Perform is skipped and these
    /// fields keep whatever they held before.
    /// </summary>
    protected GameResult gameResult;
    protected Game game;

    protected List<IAction> actions;

    public void Bind(Actor actor)
    {
        this.actor = actor;
        this.game = actor.game;
    }

    public Actor GetActor()
    {
        return this.actor;
    }

    public virtual int Cost()
    {
        return Energy.ACTION_COST;
    }

    public ActionResult Perform(List<IAction> actions, GameResult gameResult)
    {
        this.actions = actions;
        this.gameResult = gameResult;
        gameResult.blockingTime = duration;

        return OnPerform();
    }

    public abstract ActionResult OnPerform();

    public ActionResult Succeed()
    {
        return ActionResult.SUCCESS;
    }

    public ActionResult Fail()
    {
        return ActionResult.FAILURE;
    }

    public ActionResult Alternate(IAction action)
    {
        action.Bind(this.actor);
        return new ActionResult(action);
    }
}
