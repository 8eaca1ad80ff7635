using UnityEngine.Events;

/// <summary>
/// Carries the stat that changed, so a listener can read both its current and maximum value.
/// </summary>
[System.Serializable]
public class StatChangedEvent : UnityEvent<Stat> {}
