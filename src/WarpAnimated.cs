/*
 * Makes a Warp timed by the clip; the can-perform check finds unoccupied space around the actor,
 * refusing when there is none and otherwise storing it on the action.
 */
using UnityEngine;
using System.Collections.Generic;

public class WarpAnimated : AbilityAction {
	private const string CLIP_NAME = "BindLegs";

	public override void Init(params object[] args) {
		action = new Warp(FindActionDuration(CLIP_NAME));
	}

	protected override bool OnCanPerform(bool isPlayer, Actor actor) {
		Level level = actor.game.level;
		List<Vector3> openSpace = PathFinder.FindUnoccupiedSpace(level, actor, actor.transform.position);
		if(openSpace.Count == 0) {
			if(isPlayer) {
				EventManager.TriggerEvent("log", new Dictionary<string, object>() {
					{ "message", "There is no space." }
				});
			}
			return false;
		}
		// The space reaches the action only if Init has already created it.
		if(action != null) { ((Warp)action).openSpace = openSpace; }
		return true;
	}
}
