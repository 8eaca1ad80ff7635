/*
 * Wraps Illuminate as a targeted ability. Init builds the action from the per-level arrays and the
 * Illuminate clip length. CreateTargetingEvent supplies the targeting settings, and
 * OnTargetSelected passes the chosen trajectory to both the targeting part and the action. Perform
 * hands control to the targeting part.
 */
using System.Collections.Generic;
using UnityEngine;

public class IlluminateAnimated : AbilityAction, TargetingAction {

    private const string CLIP_NAME = "Illuminate";
    public GameObject statusEffect;
    public Dice[] effectStrength;
    public int[] effectDuration;
    public int[] effectRadius;
    TargetingPart targetingPart;

    private void Start() {
        // targetingPart is created here, so Init relies on Start having run first.
        targetingPart = new TargetingPart( this, animationTrigger );
    }
    override public void Init( params object[] args ) {
        action = new Illuminate( statusEffect, effectStrength[ability.level], effectDuration[ability.level], FindActionDuration( CLIP_NAME ) );
        // A first argument, when given, is an int handed to the targeting part together with the
        // action; with none the player chooses the target.
        if ( args != null && args.Length > 0 ) {
            targetingPart.SetAction( action, (int)args[0] );
        } else {
            targetingPart.SetAction( action );
        }
    }

    public Dictionary<string, object> CreateTargetingEvent( List<IAction> actions, GameResult gameResult ) {
        Actor actor = action.actor;
        Level level = actor.game.level;

        Vector3 position = actor.transform.position;
        // Shoot-mode targeting from the actor's tile, within its field of view, limited to the
        // radius for the current level, with reflection off.
        Dictionary<string, object> args = new Dictionary<string, object>();
        args.Add( "shooter", new Vector2( position.x, position.y ) );
        args.Add( "los", action.actor.fov );
        args.Add( "range", effectRadius[ability.level] );
        args.Add( "mode", TargetingEvent.TargetingMode.SHOOT );
        args.Add( "level", level );
        args.Add( "reflective", false );

        return args;
    }

    public bool OnTargetSelected( Dictionary<string, object> args ) {
        object trajectory = null;
        // Returns false, leaving the trajectory unchanged, when there are no args or no
        // "trajectory" entry.
        if ( args != null && args.TryGetValue( "trajectory", out trajectory ) ) {
            targetingPart.trajectory = (Vector2[])trajectory;

            // cast to Illuminate to hand over the trajectory
            ( (Illuminate)action ).trajectory = targetingPart.trajectory;

            return true;
        }
        return false;
    }

    public void OnTargetConfirmed( List<IAction> actions, GameResult gameResult ) {
        // The game result is blocked for as long as the action's clip duration.
        gameResult.blockingTime = action.duration;
    }

    override public ActionResult Perform( List<IAction> actions, GameResult gameResult ) {
        return targetingPart.Perform( actions, gameResult );
    }

    override public string FillInTheBlanks( string description, int index ) {
        // Placeholders are {0} radius, {1} effect duration and {2} strength dice; index picks the
        // level, not necessarily the current one.
        return string.Format( description, effectRadius[index], effectDuration[index], effectStrength[index].AsString() );
    }
}
