/*
 * Keeps an actor that has just stepped onto this tile sliding the same way. EffectSomething takes
 * the actor's last move, and Slip repeats it across further tiles holding this effect. If the
 * actor ends up moved, visibility is refreshed for the player and effects are applied at the
 * landing tile.
 */
using UnityEngine;

public class Ice : Effect {
    private EffectPile effects;
    protected override void EffectSomething() {
        if (level == null) {
            return;
        }

        Actor actor = level.ActorAt(transform.position);
        if (actor == null) {
            return;
        }

        // A zero previous position counts as no recorded move.
        if (actor.previousPosition == Vector3.zero || !actor.status.canMove) {
            return;
        }

        Vector3 from = actor.previousPosition;
        Vector3 to = actor.transform.position;
        float distance = Vector3.Distance(from, to);
        // Moves of 2 or more are not slid, but a diagonal step of about 1.41 still is.
        if (distance >= 2f) {
            return;
        }

        Vector3 diff = to - from;

        Vector3 newPos = Slip(actor, to, diff);

        if (newPos != to) {
            actor.SetPosition(newPos, true);

            if (actor.visibility.playerVisible) {
                actor.game.level.DirtyUnitVisibility();
                actor.game.level.RefreshVisibility(actor.game.playerMonster.fov);
            }

            actor.game.level.ApplyEffects(actor, index);
        }
    }

    private Vector3 Slip(Actor actor, Vector3 currentPosition, Vector3 diff) {

        //don't bounce off walls and stuff
        effects = level.EffectsAt(currentPosition);
        if (level.ItemsAt(currentPosition) != null || effects.EffectCount() > 1) {
            return currentPosition;
        }

        //if there is something there, give up
        Vector3 newPosition = currentPosition + diff;
        if (level.ActorAt(newPosition) != null || !actor.CanOccupy(newPosition)) {
            return currentPosition;
        }

        //keep going in that direction
        EffectPile nextEffects = level.EffectsAt(newPosition);
        // For example, a step of (1,0) onto ice at (3,5) tests (4,5), and if that is ice too it
        // tries (5,5). The slide ends on the first free tile without ice, or stays put before a
        // blocked one.
        if (nextEffects != null && nextEffects.Contains(index)) {
            return Slip(actor, newPosition, diff);
        }

        return newPosition;
    }
}
