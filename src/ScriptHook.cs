using UnityEngine.Events;

/// <summary>
/// An invisible trigger on a tile: when the player reaches it, hook is invoked once and the hook
/// goes away. The tutorial hangs its lessons on these.
/// </summary>
public class ScriptHook : Effect {
	public UnityEvent hook;

	protected override void EffectSomething() {
		Actor actor = level.ActorAt(transform.position);
		if (actor != null && actor.brain.IsPlayer()) {
			hook.Invoke();
			OnFinish();
		}
	}
}
