/*
 * Usable items hand an action to the game through the "new action" event. GetAction supplies a
 * UseAction by default, and subclasses such as Edible return another action. OnUse holds the
 * per-item effect and is empty here. LevelTickEvent is a Unity event that carries a Level.
 */
using UnityEngine;

[System.Serializable]
public class LevelTickEvent : UnityEngine.Events.UnityEvent<Level> {}

public class Usable : MonoBehaviour
{
	public AudioClip sound;
	public string verb = "use|uses";

	public void Use()
	{
		EventManager.TriggerEventOneArg("new action", GetAction());
	}

	public virtual void OnUse(Actor actor)
	{
	}

	protected virtual IAction GetAction()
	{
		return new UseAction(this);
	}
}
