/*
 * First hits each actor on the square border of radius 1 around the user with a new Attack at
 * MAX_TO_HIT, rolling the damage dice again for each target. Then, for each pool in effects, it
 * spawns a MiniAobouzu at that pool's position with the pool's damage and finishes the pool.
 * effects must be set before OnPerform runs; EvolutionAnimated sets it when a target is selected.
 */
using System.Collections.Generic;
using UnityEngine;

public class Evolution : Action {

    public List<Effect> effects;

    private GameObject miniMe;
    private Dice damage;
    private bool scales;

    public Evolution(GameObject miniMe, Dice damage, bool scales, float duration)
    {
        this.miniMe = miniMe;
        this.damage = damage;
        this.scales = scales;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        Level level = this.actor.game.level;

        if(this.scales)
        {
            // Builds a new Dice with a larger shift only when scales is set, as Emesis does.
            damage = new Dice(damage);
            damage.shift += this.actor.characterProgression.AbilityScalingNumber();
        }

        //Now hitting actors around aramitama
        int[,] areaAroundAramitama = FOV.SquareBorder((int)this.actor.transform.position.x,
            (int)this.actor.transform.position.y, 1);
        for (int i = 0, length = areaAroundAramitama.GetLength(0); i < length; i++)
        {
            Actor actorToHit = level.ActorAt(new Vector3(areaAroundAramitama[i, 0], areaAroundAramitama[i, 1], 0));
            if (actorToHit != null)
            {
                // The to-hit still gets the base roll added and still faces the defender's evasion
                // check.
                Attack attack = new Attack(this.damage.Roll(), Attack.MAX_TO_HIT);
                attack.Perform(null, this.actor, actorToHit);
            }
        }

        //Now creating the miniAobouzu and then removing the effect
        foreach (Effect effect in effects)
        {
            GameObject miniAobouzuObject = Object.Instantiate(this.miniMe,
                effect.transform.position, Quaternion.identity);
            MiniAobouzu miniAobouzu = miniAobouzuObject.GetComponent<MiniAobouzu>();
            // Each effect is cast to SlimyPool, so effects must hold only slimy pools.
            miniAobouzu.Init(this.actor, ((SlimyPool)effect).GetDamage(), level);
            effect.OnFinish();
        }
        return Succeed();
    }
}
