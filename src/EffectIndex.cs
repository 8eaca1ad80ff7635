using UnityEngine;

/// <summary>
/// Registry of effect prefabs. An effect's index is its place in effects, which saves, the
/// tutorial, blueprints and the debug console use, so the order must not change.
/// </summary>
public class EffectIndex : MonoBehaviour
{
	public GameObject[] effects;

	private static EffectIndex instance;

	void Awake()
	{
		// Static lookups fail before this Awake.
		instance = this;
	}

	/// <summary>
	/// -1 for a prefab that is not registered.
	/// </summary>
	public static int GetIndex(GameObject prefab)
	{
		return System.Array.IndexOf(instance.effects, prefab);
	}

	/// <summary>
	/// A new effect at position, knowing its index but not yet initialised or on any level.
	/// </summary>
	public static Effect MakeEffect(GameObject prefab, Vector3 position)
	{
		GameObject go = Instantiate(prefab, position, Quaternion.identity);
		Effect effect = go.GetComponent<Effect>();
		effect.index = GetIndex(prefab);
		return effect;
	}

	public static Effect MakeEffect(int index, Vector3 position)
	{
		return MakeEffect(instance.effects[index], position);
	}
}
