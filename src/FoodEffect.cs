/*
 * Base for food effects; AffectActor does nothing here, and DangoEffect and TofuEffect override
 * it.
 */
using UnityEngine;

public class FoodEffect : MonoBehaviour
{
	public virtual void AffectActor(Actor actor) {
	}
}
