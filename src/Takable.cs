using UnityEngine;

/// <summary>
/// Marks a thing that can be picked up, dropped and moved between drawers, with its sounds.
/// </summary>
public class Takable : MonoBehaviour
{
	public AudioClip pickUpSfx;
	public AudioClip dropSfx;
}
