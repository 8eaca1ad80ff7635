/*
 * MonoBehaviour wrapper that pairs an animation trigger with a plain Action and forwards binding,
 * cost and duration to it. When the actor is in the field of view, Perform sets the blocking time
 * and passes itself and its trigger to actor.SaveAction instead of running the effect; otherwise
 * OnDelayedPerform runs at once. Subclasses create the Action in Init.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class AnimatedAction : MonoBehaviour, IAction {

    public int actionIndex;

    protected string animationTrigger;

    public Action action;

    public float duration
    {
        get { return action.duration; }
        set { action.duration = value; }
    }

    public void Bind(Actor actor)
    {
        this.action.Bind(actor);
    }

    public void SetTrigger(string trigger)
    {
        this.animationTrigger = trigger;
    }

    public Actor GetActor()
    {
        return this.action.actor;
    }

    public int Cost()
    {
        return action.Cost();
    }

    public virtual ActionResult Perform(List<IAction> actions, GameResult gameResult)
    {
        if (this.action.actor.visibility.inFov)
        {
            gameResult.blockingTime = duration;
            action.actor.SaveAction(this, animationTrigger);
        }
        else
        {
            OnDelayedPerform();
        }

        // Reports success at once, even when the effect is still deferred.
        return action.Succeed();
    }

    public virtual void OnDelayedPerform()
    {
        this.action.OnPerform();
    }

    public abstract void Init(params object[] args);

    /// <summary>
    /// Searches the first Animator under this object's parent for a clip with exactly this name;
    /// with no match the duration is 0, so nothing blocks.
    /// </summary>
    protected float FindActionDuration(string clipName)
    {
        Animator animator = this.transform.parent.GetComponentInChildren<Animator>();
        AnimationClip[] clips = animator.runtimeAnimatorController.animationClips;
        foreach (AnimationClip clip in clips)
        {
            if(clip.name.Equals(clipName))
            {
                return clip.length;
            }
        }

        return 0.0f;
    }
}
