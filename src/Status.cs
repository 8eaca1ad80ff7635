using UnityEngine;

/// <summary>
/// What an actor can do and is right now; status effects, amulets and abilities switch the flags.
/// </summary>
public class Status : MonoBehaviour
{
	public bool isDead;
	public bool canDie = true;
	public bool canMove = true;
	public bool canMelee = true;
	public bool canSpecial = true;
	public bool isObject;
	public bool isSummoned;
	public bool isAsleep;
	public bool isImmuneToGroundEffects;
	public bool isImmuneToSpiderWeb;
}
