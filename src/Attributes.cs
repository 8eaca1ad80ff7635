using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// An actor's numbers: hp and sp pools, damage dice, base scores and the flat bonuses that
/// amulets and effects add and take away. What changes during a run (pools, dice, bonuses,
/// movement cost) is saved; effects and amulets restored with the actor do not add theirs again.
/// </summary>
public class Attributes : MonoBehaviour, IPersistent
{
	private static string KEY = "stats_";

	public Stat hp = new Stat(10);
	public Stat sp = new Stat(5);
	public Dice damage = new Dice(1, 3);

	public int strength;
	public int intelligence;
	public int toHit;
	public int evasion;
	public int armour;
	/// <summary>
	/// Energy gained per tick; 100 is normal, the actor acts when it holds Energy.ACTION_COST.
	/// </summary>
	public int speed = 100;
	/// <summary>
	/// Energy a step costs.
	/// </summary>
	public int movementCost = 200;

	[HideInInspector] public int bonusToHit;
	[HideInInspector] public int bonusEvasion;
	[HideInInspector] public int bonusArmour;
	[HideInInspector] public int bonusDamage;
	[HideInInspector] public int bonusSpeed;

	public int ToHit() {
		return toHit + bonusToHit;
	}

	public int Evasion() {
		return evasion + bonusEvasion;
	}

	public int Armour() {
		return armour + bonusArmour;
	}

	/// <summary>
	/// Between 0 and 200, twice the normal speed.
	/// </summary>
	public int Speed() {
		return Mathf.Max(0, Mathf.Min(200, speed + bonusSpeed));
	}

	public int Damage() {
		return damage.Roll() + bonusDamage;
	}

	public void SaveToDictionary(Dictionary<string, object> dictionary) {
		dictionary.Add(KEY + "hp", new int[] { hp.currentValue, hp.maximumValue });
		dictionary.Add(KEY + "sp", new int[] { sp.currentValue, sp.maximumValue });
		dictionary.Add(KEY + "damage", new int[] { damage.amount, damage.sides, damage.shift });
		dictionary.Add(KEY + "bonuses", new int[] { bonusToHit, bonusEvasion, bonusArmour, bonusDamage, bonusSpeed, movementCost });
	}

	public void LoadFromDictionary(Dictionary<string, object> dictionary) {
		int[] pool = (int[])dictionary[KEY + "hp"];
		hp.maximumValue = pool[1];
		hp.Set(pool[0]);
		pool = (int[])dictionary[KEY + "sp"];
		sp.maximumValue = pool[1];
		sp.Set(pool[0]);
		int[] dice = (int[])dictionary[KEY + "damage"];
		damage.amount = dice[0];
		damage.sides = dice[1];
		damage.shift = dice[2];
		int[] bonuses = (int[])dictionary[KEY + "bonuses"];
		bonusToHit = bonuses[0];
		bonusEvasion = bonuses[1];
		bonusArmour = bonuses[2];
		bonusDamage = bonuses[3];
		bonusSpeed = bonuses[4];
		movementCost = bonuses[5];
	}
}
