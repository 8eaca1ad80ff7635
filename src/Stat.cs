using UnityEngine;

/// <summary>
/// A pool such as hp or sp: a current value kept between 0 and the maximum. Every change, even by
/// zero, is announced through changedEvent.
/// </summary>
[System.Serializable]
public class Stat
{
	public int currentValue;
	public int maximumValue;
	public StatChangedEvent changedEvent = new StatChangedEvent();

	public Stat(int maximumValue) {
		this.maximumValue = maximumValue;
		this.currentValue = maximumValue;
	}

	public void Change(int amount) {
		Set(currentValue + amount);
	}

	/// <summary>
	/// A higher maximum also adds to the current value (a level up heals by the same amount); a
	/// lower one only cuts the current value down to it.
	/// </summary>
	public void ChangeMax(int amount) {
		maximumValue += amount;
		if (amount > 0) {
			currentValue += amount;
		}
		Set(currentValue);
	}

	public void Set(int value) {
		currentValue = Mathf.Max(0, Mathf.Min(maximumValue, value));
		changedEvent.Invoke(this);
	}

	public void SetMax(int value) {
		maximumValue = value;
		Set(currentValue);
	}
}
