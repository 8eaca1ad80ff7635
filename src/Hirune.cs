using UnityEngine;

/// <summary>
/// Nap: adds a status that heals hp over a number of turns.
/// </summary>
public class Hirune : Action {

    private GameObject hiruneEffect;
    private int hp;
    private int turns;
    private bool scales;

    public Hirune(GameObject hiruneEffect, int hp, int turns, bool scales, float duration)
    {
        this.hiruneEffect = hiruneEffect;
        this.hp = hp;
        this.turns = turns;
        this.scales = scales;
        this.duration = duration;
    }

    public override ActionResult OnPerform()
    {
        //For the dreaming ability this is fine, but later stuff might need to have changed status hp
        //If I ever need that, it might be best to make the scaling work many different ways
        if (this.scales)
        {
            // hp is a field, so the bonus is added again each time this instance runs.
            this.hp += this.actor.characterProgression.AbilityScalingNumber();
        }

        HiruneEffect nap = (HiruneEffect)StatusEffectIndex.MakeStatusEffect(this.hiruneEffect);
        nap.Init(this.hp, this.turns);
        this.actor.GetComponent<ActiveEffects>().AddStatusEffect(nap);

        return Succeed();
    }
}
