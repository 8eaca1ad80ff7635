using UnityEngine;

/// <summary>
/// Registry of status-effect prefabs. An effect's index is its place in statusEffects, which
/// saves and the debug console use, so the order must not change.
/// </summary>
public class StatusEffectIndex : MonoBehaviour
{
	public GameObject[] statusEffects;

	private static StatusEffectIndex instance;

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
		return System.Array.IndexOf(instance.statusEffects, prefab);
	}

	/// <summary>
	/// A new effect object, not yet given to any actor.
	/// </summary>
	public static StatusEffect MakeStatusEffect(GameObject prefab)
	{
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity);
		StatusEffect statusEffect = go.GetComponent<StatusEffect>();
		statusEffect.statusEffectIndex = GetIndex(prefab);
		return statusEffect;
	}

	public static StatusEffect MakeStatusEffect(int index)
	{
		return MakeStatusEffect(instance.statusEffects[index]);
	}
}
