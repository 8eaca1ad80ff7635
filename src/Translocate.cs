/*
 * Moves the actor to position and swaps places with any actor already there. It then rebuilds
 * paths around the affected cells and refreshes visibility when the actor is the player.
 */
using UnityEngine;

public class Translocate : Action
{
    public Vector2 position;

    public Translocate(float duration)
    {
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        game.level.DirtyUnitVisibility();

        var actorInTheWay = game.level.ActorAt(position);
        if (actorInTheWay != null)
        {
            var originalPosition = actor.transform.position;
            // The caster is parked at the origin so the occupant can move into the caster's old
            // cell first.
            actor.SetPosition(Vector3.zero, false);
            actorInTheWay.SetPosition(originalPosition, true);
            game.level.RegeneratePathsAroundPoint(originalPosition);
        }
        actor.SetPosition(position, true);
        game.level.RegeneratePathsAroundPoint(position);

        if (actor.brain.IsPlayer())
        {
            game.level.RefreshVisibility(actor.fov);
        }

        return Succeed();
    }
}
