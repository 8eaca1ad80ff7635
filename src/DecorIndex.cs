using UnityEngine;

/// <summary>
/// Registry of decor prefabs. Each child holds a DecorEntry, and a decor's index is its child's
/// place, which the tutorial, blueprints and the debug console use, so the order must not change.
/// </summary>
public class DecorIndex : MonoBehaviour
{
	static GameObject[] prefabs;

	void Awake()
	{
		// Static lookups fail before this Awake.
		int n = transform.childCount;
		prefabs = new GameObject[n];
		for (int i = 0; i < n; i++) {
			prefabs[i] = transform.GetChild(i).GetComponent<DecorEntry>().prefab;
		}
	}

	/// <summary>
	/// A new decor object at position, not yet on any level.
	/// </summary>
	public static Decor MakeDecor(GameObject prefab, Vector3 position)
	{
		GameObject go = Instantiate(prefab, position, Quaternion.identity);
		return go.GetComponent<Decor>();
	}

	public static Decor MakeDecor(int index, Vector3 position)
	{
		return MakeDecor(prefabs[index], position);
	}
}
