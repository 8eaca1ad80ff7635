/*
 * Wraps CoinToss for the ability system. Init builds the action with the dice for the current
 * ability level, turns scaling on at the maximum level and hands the action to a TargetingPart.
 * CreateTargetingEvent opens shot-mode targeting with the cursor on the first visible hostile.
 * OnTargetSelected accepts only a first trajectory cell that holds an actor and copies it into the
 * action. OnTargetConfirmed turns the caster and blocks for the clip length, and Perform then
 * defers to the targeting part.
 */
using UnityEngine;

public class CoinTossAnimated : AbilityAction, TargetingAction
{
    const string CLIP_NAME = "CoinToss";
    public Dice[] effect;
    TargetingPart targetingPart;

    /// <summary>
    /// Init uses targetingPart, so Start must run before the first Init call.
    /// </summary>
    void Start()
    {
        targetingPart = new TargetingPart(this, animationTrigger);
    }

    public override void Init(params object[] args)
    {
        action = new CoinToss(effect[ability.level], ability.level == Ability.MAX_LEVEL, FindActionDuration(CLIP_NAME));
        if (args != null)
        {
            // When args are given, the first one is cast to int and passed along with the action.
            targetingPart.SetAction(action, (int) args[0]);
        } else
        {
            targetingPart.SetAction(action);
        }
    }

    public System.Collections.Generic.Dictionary<string, object> CreateTargetingEvent(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        var shooter = action.actor;
        var shooterPosition = shooter.transform.position;
        var hostiles = shooter.VisibleHostiles();
        // With no visible hostile, the cursor starts on the caster's own position.
        var shotTarget = (hostiles.Count > 0)? hostiles[0].transform.position : shooterPosition;

        return new System.Collections.Generic.Dictionary<string, object>
        {
            { "shooter", shooterPosition },
            { "cursor", shotTarget },
            { "los", shooter.fov },
            { "level", shooter.game.level },
            { "mode", (int) TargetingEventArgs.Mode.SHOT }
        };
    }

    public bool OnTargetSelected(System.Collections.Generic.Dictionary<string, object> args)
    {
        object trajectoryObject = null;
        if (args != null && args.TryGetValue("trajectory", out trajectoryObject))
        {
            targetingPart.trajectory = (Vector2[]) trajectoryObject;
            if (targetingPart.trajectory.Length > 0)
            {
                var caster = action.actor;
                var level = caster.game.level;
                var target = targetingPart.trajectory[0];
                if (level.ActorAt(target) != null)
                {
                    ((CoinToss) action).position = target;
                    return true;
                }
            }
        }
        return false;
    }

    public void OnTargetConfirmed(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
        gameResult.blockingTime = action.duration;
    }

    public override ActionResult Perform(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        return targetingPart.Perform(actions, gameResult);
    }

    public override string FillInTheBlanks(string description, int index) {
        return string.Format(description, effect[index].AsString());
    }
}
