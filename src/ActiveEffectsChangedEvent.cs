using System;
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Raised by ActiveEffects with the current list of effects whenever it changes.
/// </summary>
[Serializable]
public class ActiveEffectsChangedEvent : UnityEvent<List<StatusEffect>> {
}
