/*
 * Equipping starts a coroutine that fires "ui conceal", waits half a second, then loads the
 * CharacterCreation scene; unequipping does nothing.
 */
using UnityEngine;
using System.Collections;

public class TutorialOmamori : Equippable {
	protected override void OnEquipped(Actor actor) {
		// The coroutine runs on this component, so it stops if this object is disabled or
		// destroyed within the half second.
		StartCoroutine(TransitionToCharacterSelect());
	}
	
	protected override void OnUnEquipped(Actor actor) {
	}
	
	private IEnumerator TransitionToCharacterSelect()
	{
		EventManager.TriggerEventNoArgs("ui conceal");
		yield return new WaitForSeconds(0.5f);
		
		LoadingScreen.LoadLevel("CharacterCreation", true);
	}
}
