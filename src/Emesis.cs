/*
 * Drops a slimy pool effect at the user's position with a damage dice, raised by the user's
 * ability scaling number when scales is set, calls RemoveExtraEffects(1, count) on it and adds it
 * to the level.
 */
using UnityEngine;

public class Emesis : Action {

    public Vector2 placement;

    private GameObject slimyPool;
    private Dice damage;
    private int count;
    private bool scales;

    public Emesis(GameObject slimyPool, Dice damage, int count, bool scales, float duration)
    {
        this.slimyPool = slimyPool;
        this.damage = damage;
        this.count = count;
        this.scales = scales;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        placement = this.actor.transform.position;
        Level level = this.actor.game.level;


        if(this.scales)
        {
            // A new Dice is built from the given one before its shift is raised; a shift of 2 with
            // a scaling number of 3 becomes 5.
            damage = new Dice(damage);
            damage.shift += this.actor.characterProgression.AbilityScalingNumber();
        }
        SlimyPool pool = (SlimyPool) EffectIndex.MakeEffect(this.slimyPool, this.placement);
        pool.Init(this.actor, damage, level);
        pool.RemoveExtraEffects(1, count);
        level.AddEffect(pool);

        return Succeed();
    }
}
