using UnityEngine;

/// <summary>
/// The small health bar above a monster. The fill is scaled along x to the part of hp left, so its
/// pivot should sit at its left end.
/// </summary>
public class MiniHealthBar : MonoBehaviour {
	public Transform fill;

	/// <summary>
	/// The value is current hp over maximum hp, kept within 0..1 so the fill never flips over or
	/// grows past the bar.
	/// </summary>
	public void SetValue (float value) {
		fill.localScale = new Vector3(Mathf.Clamp01(value), fill.localScale.y, fill.localScale.z);
	}
}
