/*
 * Moves the actor to a random tile from openSpace, which must be non-empty and set beforehand;
 * visibility is marked dirty first, paths are rebuilt around the destination, and a player's view
 * is refreshed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Warp : Action {
	public List<Vector3> openSpace;

	public Warp(float duration) {
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		Vector3 destination = openSpace[UnityEngine.Random.Range(0, openSpace.Count)];
		game.level.DirtyUnitVisibility();
		actor.SetPosition(destination, true);
		game.level.RegeneratePathsAroundPoint(destination);
		if(actor.brain.IsPlayer()) {
			game.level.RefreshVisibility(actor.fov);
		}
		return Succeed();
	}
}
