/*
 * Base for powers: it checks whether an actor may use the power, runs a charge-up when a Charging
 * component is present, and on completion pays spirit energy, starts the cooldown and costs
 * calories. Perform runs CanPerform first, then either spends the turn charging or hands over to
 * AnimatedAction.Perform, which calls OnDelayedPerform at once or passes the action to the actor.
 * As a turn listener, TurnAction counts the shared Ability.activeCooldown down and notifies the
 * ActionPool so its listeners refresh.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AbilityAction : AnimatedAction, TurnExecutor.ITurnListener {

    [HideInInspector]
    public Ability ability;
    [HideInInspector]
    public ActionPool actionPool;
    /// <summary>
    /// Set when a cooldown starts so the first TurnAction after use skips the decrement; a cooldown
    /// of 3 therefore needs four TurnAction calls to reach 0.
    /// </summary>
    bool activatedCooldown;
    Charging charging;

    public int Priority { get { return Constants.ABILITY_REGEN_PRIORITY; } }

    void Awake()
    {
        this.ability = this.GetComponent<Ability>();
        this.charging = this.GetComponent<Charging>();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure, so the player sees only one log message;
    /// non-player actors fail silently.
    /// </summary>
    public virtual bool CanPerform(Actor actor)
    {
        bool isPlayer = actor.brain.IsPlayer();
        if (ability.level < 0)
        {
            return false;
        }

        // Silenced, asleep or paralyzed: no power at all.
        if (!actor.status.canSpecial)
        {
            if (isPlayer)
            {
                EventManager.TriggerEvent("log", new Dictionary<string, object> { { "message", "You can't use abilities now." } });
            }
            return false;
        }

        // The cost array must have an entry at the current level; the level is already known to be
        // non-negative here.
        if(actor.stats.sp.currentValue < ability.cost[ability.level])
        {
            if (isPlayer)
            {
                EventManager.TriggerEvent("log", new Dictionary<string, object>{ { "message", "Not enough spirit energy." } });
            }
            return false;
        }

        if(ability.activeCooldown > 0)
        {
            if (isPlayer)
            {
                EventManager.TriggerEvent("log", new Dictionary<string, object> { { "message", "You can't use this ability yet." } });
            }
            return false;
        }

        if(!OnCanPerform(isPlayer, actor))
        {
            return false;
        }

        return true;
    }

    protected virtual bool OnCanPerform(bool isPlayer, Actor actor)
    {
        return true;
    }

    public virtual bool IsTargetValid(Actor target)
    {
        //For now at least all abilities can target all actors
        return true;
    }

    /// <summary>
    /// Spending happens only in OnDelayedPerform, so a turn spent starting a charge costs nothing;
    /// the charged turn falls through to base.Perform.
    /// </summary>
    public override ActionResult Perform(List<IAction> actions, GameResult gameResult)
    {
        //This first if is to check if we can even do the ability.
        //If we can't then immediately return fail.
        if (!CanPerform(action.actor))
        {
            if(this.charging != null)
            {
                // A failed check also resets the Charging component's ready state.
                this.charging.ResetReady();
            }
            return action.Fail();
        }

        //If this turn action is charging up then apply non charging behaviour
        if (this.charging != null)
        {
            //If it is already charged then stop charging
            if (this.charging.IsReady())
            {
                this.charging.StopCharging(this.action.actor);
            }
            //Otherwise set this to charging for the current turn
            else
            {
                this.charging.StartCharging(this.action.actor, this.actionIndex);

                return action.Succeed();
            }
        }

        return base.Perform(actions, gameResult);
    }

    /// <summary>
    /// Each cost is applied only when its array has entries, so a power with empty arrays is free,
    /// has no cooldown and uses no calories.
    /// </summary>
    public override void OnDelayedPerform()
    {
        if (ability.cost.Length > 0)
        {
            action.actor.stats.sp.Change(-ability.cost[ability.level]);
        }

        if (ability.cooldown.Length > 0)
        {
            this.activatedCooldown = true;
            ability.activeCooldown = ability.cooldown[ability.level];
            actionPool.onActionsUpdated.Invoke();
        }

        if(ability.hunger.Length > 0)
        {
            // With DontRequireReceiver, actors that lack a ModifyCalories handler are simply not
            // affected.
            action.actor.SendMessage("ModifyCalories", -ability.hunger[ability.level], SendMessageOptions.DontRequireReceiver);
        }

        base.OnDelayedPerform();
    }

    /// <summary>
    /// Only counts down while a cooldown is active, and notifies the pool on each decrement so
    /// displays show the new value.
    /// </summary>
    public void TurnAction()
    {
        if (ability.activeCooldown > 0)
        {
            if (activatedCooldown)
            {
                activatedCooldown = false;
            }
            else
            {
                ability.activeCooldown -= 1;
                actionPool.onActionsUpdated.Invoke();
            }
        }
    }

    /// <summary>
    /// The index is the level the text describes; the default leaves the text unchanged, and
    /// subclasses format their per-level values into it.
    /// </summary>
    public virtual string FillInTheBlanks(string description, int index)
    {
        return description;
    }
}
