/*
 * Drives targeted teleportation with Translocate. Init creates the action and an optional preset
 * cursor position, and CreateTargetingEvent opens shot-mode targeting from the caster.
 * OnTargetSelected checks the first trajectory cell before storing it in the action.
 * OnTargetConfirmed faces the caster toward the target and blocks for the clip duration plus a
 * quarter second, and Perform then defers to the TargetingPart built in Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class TranslocateAnimated : AbilityAction, TargetingAction
{
    const string CLIP_NAME = "Teleport";
    TargetingPart targetingPart;
    Vector3 preselectedPosition;

    void Start()
    {
        targetingPart = new TargetingPart(this, animationTrigger);
        ability = GetComponent<Ability>();
    }

    public override void Init(params object[] args)
    {
        action = new Translocate(FindActionDuration(CLIP_NAME));
        if (args != null)
        {
            targetingPart.SetAction(action, (int) args[0]);
            // A second argument supplies the starting cursor as a Vector3; without args, the zero
            // vector marks that none was given.
            preselectedPosition = (Vector3) args[1];
        } else
        {
            targetingPart.SetAction(action);
            preselectedPosition = Vector3.zero;
        }
    }

    public System.Collections.Generic.Dictionary<string, object> CreateTargetingEvent(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        var shooter = action.actor;
        var shooterPosition = shooter.transform.position;
        // Zero means there is no preset, so the cursor falls back to the caster's own cell; a
        // preset at the exact origin is treated the same way.
        if (preselectedPosition == Vector3.zero)
        {
            preselectedPosition = shooterPosition;
        }

        return new System.Collections.Generic.Dictionary<string, object>
        {
            { "shooter", shooterPosition },
            { "cursor", preselectedPosition },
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
                // The target must differ from the caster's cell and be a cell the caster can
                // occupy. It must also be empty unless the ability level is 2 or more, in which
                // case Translocate swaps places with the occupant.
                if (target.x != caster.transform.position.x || target.y != caster.transform.position.y)
                {
                    if (caster.CanOccupy(target))
                    {
                        if (level.ActorAt(target) == null || ability.level >= 2) {
                            ((Translocate) action).position = target;
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public void OnTargetConfirmed(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        action.actor.OnFacingDirectionChanged(targetingPart.trajectory[0].x - action.actor.transform.position.x);
        gameResult.blockingTime = action.duration + 0.25f;
    }

    public override ActionResult Perform(System.Collections.Generic.List<IAction> actions, GameResult gameResult)
    {
        return targetingPart.Perform(actions, gameResult);
    }
}
