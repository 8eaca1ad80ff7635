using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// All the effects lying on one grid cell, savable as a snapshot.
/// </summary>
public class EffectPile
{
	[Serializable]
	public class Snapshot {
		public int x;
		public int y;
		public int[] effectIndices;
		public Dictionary<string, object>[] effectSnapshots;

		/// <summary>
		/// Records each effect's registry index, with one dictionary of its state at the same
		/// position. Effects World generated are left out: rebuilding the floor makes them again.
		/// </summary>
		public Snapshot(EffectPile pile) {
			this.x = pile.x;
			this.y = pile.y;
			List<Effect> saved = new List<Effect>();
			foreach (Effect effect in pile.effects) {
				if (!effect.generated) {
					saved.Add(effect);
				}
			}

			this.effectIndices = new int[saved.Count];
			this.effectSnapshots = new Dictionary<string, object>[saved.Count];
			for (int i = 0; i < saved.Count; i++) {
				Dictionary<string, object> snapshot = new Dictionary<string, object>();
				saved[i].SaveBaseState(snapshot);
				saved[i].SaveToDictionary(snapshot);
				effectIndices[i] = saved[i].index;
				effectSnapshots[i] = snapshot;
			}
		}
	}

	private List<Effect> effects;
	public int x;
	public int y;

	public EffectPile(Vector3 position)
	{
		// Positions truncate toward zero to grid cells.
		x = (int)position.x;
		y = (int)position.y;
		effects = new List<Effect>();
	}

	/// <summary>
	/// Makes the saved effects again on level, which must already hold the restored actors so that
	/// creators are found. The pile is not registered with the level here; Level.Restore does that.
	/// </summary>
	public EffectPile(Snapshot snapshot, Level level)
	{
		x = snapshot.x;
		y = snapshot.y;
		Vector3 position = new Vector3(x, y, 0);
		effects = new List<Effect>();
		for (int i = 0; i < snapshot.effectIndices.Length; i++) {
			Dictionary<string, object> dict = snapshot.effectSnapshots[i];
			Effect effect = EffectIndex.MakeEffect(snapshot.effectIndices[i], position);
			effect.Init(Effect.SavedCreator(dict, level), level);
			effect.RestoreBaseState(dict);
			effect.RestoreFromDictionary(dict);
			effects.Add(effect);
		}
	}

	public void AddEffect(Effect effect)
	{
		effects.Add(effect);
	}

	public void RemoveEffect(Effect effect)
	{
		effects.Remove(effect);
	}

	/// <summary>
	/// Ends every effect of that registry index here; each one leaves its level as it finishes.
	/// </summary>
	public void RemoveEffect(int effectIndex)
	{
		foreach (Effect effect in effects.ToArray()) {
			if (effect.index == effectIndex) {
				effect.OnFinish();
			}
		}
	}

	public bool Contains(Effect effect)
	{
		return effects.Contains(effect);
	}

	public bool Contains(int effectIndex)
	{
		foreach (Effect effect in effects) {
			if (effect.index == effectIndex)
				return true;
		}

		return false;
	}

	public bool ContainsType(EffectType type)
	{
		foreach (Effect effect in effects) {
			if (effect.type == type)
				return true;
		}

		return false;
	}

	public int EffectCount()
	{
		return effects.Count;
	}

	public List<Effect> GetEffects()
	{
		return effects;
	}

	public bool IsHarmful()
	{
		foreach (Effect effect in effects) {
			if (effect.harmful)
				return true;
		}

		return false;
	}

	/// <summary>
	/// The actor has arrived on the cell: every effect here acts on it.
	/// </summary>
	public void OnEffect(Actor actor)
	{
		// A copy, since effects may finish (and leave the pile) while acting.
		foreach (Effect effect in effects.ToArray()) {
			effect.Affect(actor);
		}
	}

	/// <summary>
	/// Same, but effects of the excluded registry index do not act (ice that already moved the
	/// actor along).
	/// </summary>
	public void OnEffect(Actor actor, int excludedEffect)
	{
		foreach (Effect effect in effects.ToArray()) {
			if (effect.index != excludedEffect) {
				effect.Affect(actor);
			}
		}
	}

	public void SetVisible(bool on)
	{
		for (int i = 0; i < effects.Count; i++) {
			// Invisible effects such as script hooks have no sprite.
			if (effects[i].spriteRenderer != null) {
				effects[i].spriteRenderer.enabled = on;
			}
		}
	}

	public Snapshot TakeSnapshot()
	{
		return new Snapshot(this);
	}
}
