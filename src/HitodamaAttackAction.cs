/*
 * Init installs a RestAction, and Perform only logs that there is no means of attacking and
 * returns that action's Fail result.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitodamaAttackAction : AnimatedAction
{
    public HitodamaAttackAction() {}

    public override void Init(params object[] args)
    {
        action = new RestAction();
    }

    public override ActionResult Perform(List<IAction> actions, GameResult gameResult)
    {
        EventManager.TriggerEvent("log", new Dictionary<string, object>
        {
            { "message", "You have no means of attacking." }
        });
        return action.Fail();
    }
}
