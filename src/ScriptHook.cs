using UnityEngine.Events;

/// <summary>
/// An invisible trigger on a tile: when the player reaches it, hook is invoked once and the hook
/// goes away, unless it is lasting: then it is invoked on every turn the player stands there. The
/// tutorial hangs its lessons on these; the summoning circle is a lasting one.
/// </summary>
public class ScriptHook : Effect {
	public UnityEvent hook;
	public bool lasting;

	protected override void EffectSomething() {
		Actor actor = level.ActorAt(transform.position);
		if (actor != null && actor.brain.IsPlayer()) {
			hook.Invoke();
			if (!lasting) {
				OnFinish();
			}
		}
	}
}
