/*
 * Targeted power that sets off Evolution. Perform defers to a TargetingPart. CreateTargetingEvent
 * collects the user's own slimy pools inside its field of view and offers them, along with the
 * user, as shooters for an area target of range 1. When a trajectory comes back, OnTargetSelected
 * stores it and gives the collected pools to the Evolution action, so the pools found at targeting
 * time are the ones turned into minions.
 */
using System.Collections.Generic;
using UnityEngine;

public class EvolutionAnimated : AbilityAction, TargetingAction {

    private const string CLIP_NAME = "ShadowSpikes";

    public GameObject slimyPool;
    public GameObject miniMe;
    public Dice[] damage;
    
    TargetingPart targetingPart;
    /// <summary>
    /// Filled by CreateTargetingEvent and handed to Evolution in OnTargetSelected.
    /// </summary>
    List<Effect> pools;

    void Start()
    {
        // Created in Start rather than Awake because ActionPool sets the trigger with SetTrigger
        // right after Instantiate, which runs after Awake.
        this.targetingPart = new TargetingPart(this, this.animationTrigger);
    }

    public override void Init(params object[] args)
    {
        this.action = new Evolution(this.miniMe, this.damage[ability.level],
            (ability.level == Ability.MAX_LEVEL), FindActionDuration(CLIP_NAME));
        // args[0], when given, is passed to the targeting part as an int.
        if (args != null)
        {
            this.targetingPart.SetAction(this.action, (int)args[0]);
        }
        else
        {
            this.targetingPart.SetAction(this.action);
        }
    }

    public Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult)
    {
        Actor actor = action.actor;
        Level level = actor.game.level;
        Vector3 position = actor.transform.position;

        int actorX = (int)position.x;
        int actorY = (int)position.y;

        int index = EffectIndex.GetIndex(this.slimyPool);
        List<EffectPile> effectPiles = level.GetEffects();
        this.pools = new List<Effect>();
        foreach(EffectPile ep in effectPiles)
        {
            List<Effect> effects = ep.GetEffects();
            foreach(Effect eff in effects)
            {
                int x = (int)eff.transform.position.x;
                int y = (int)eff.transform.position.y;
                // fovMap is indexed [y, x], and a cell counts as seen when it holds the actor's
                // fov id. Only effects of the slimy pool kind created by this actor are kept.
                if(actor.fov.fovMap[y, x] == actor.fov.id && eff.index == index
                    && ((SlimyPool)eff).creator == actor)
                {
                    this.pools.Add(eff);
                }
            }
        }

        // Each pool position becomes an extra origin point alongside the user.
        Vector2[] additionalShooters = new Vector2[pools.Count];
        int i = 0;
        foreach(Effect eff in this.pools)
        {
            additionalShooters[i++] = new Vector2(eff.transform.position.x, eff.transform.position.y);
        }

        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("shooter", new Vector2(actorX, actorY));
        dict.Add("additional shooters", additionalShooters);
        dict.Add("los", this.action.actor.fov);
        dict.Add("range", 1);
        dict.Add("mode", (int) TargetingEventArgs.Mode.AREA);
        dict.Add("level", actor.game.level);
        dict.Add("reflective", false);

        return dict;
    }

    public bool OnTargetSelected(Dictionary<string, object> args)
    {
        object trajectoryObject = null;
        if (args != null && args.TryGetValue("trajectory", out trajectoryObject))
        {
            this.targetingPart.trajectory = (Vector2[])trajectoryObject;
            ((Evolution)this.action).effects = this.pools;
            return true;
        }
        return false;
    }

    public void OnTargetConfirmed(List<IAction> actions, GameResult gameResult)
    {
        // Blocks for the animation's duration plus half a second.
        gameResult.blockingTime = this.action.duration + 0.5f;
	}

    public override ActionResult Perform(List<IAction> actions, GameResult gameResult)
    {
        return this.targetingPart.Perform(actions, gameResult);
    }

    public override string FillInTheBlanks(string description, int index)
    {
        // The dice text for the described level fills {0}.
        return string.Format(description, damage[index].AsString());
    }
}
