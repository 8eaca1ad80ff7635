/*
 * Drives a bleeding status effect that hurts its bearer through two hooks, the turn tick and
 * position changes, each with its own amount. The base effect keeps the source and turn count and
 * saves them alongside the two amounts.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loses hp on each of the bearer's turns and again each time it moves.
/// </summary>
public class Bleeding : StatusEffect {
	private const string TURN_KEY = "hpLossOnTurn";
	private const string MOVEMENT_KEY = "hpLossOnMovement";

	private int hpLossOnTurn;
	private int hpLossOnMovement;

	public void Init(Actor source, int hpLossOnTurn, int hpLossOnMovement, int turns) {
		// The base state (source and duration) is set before the two amounts.
		Init(source, turns);
		this.hpLossOnTurn = hpLossOnTurn;
		this.hpLossOnMovement = hpLossOnMovement;
	}

	public override void ProcessTurn() {
		Bleed(hpLossOnTurn);
	}

	public override void PositionChanged(Vector3 previousPosition) {
		Bleed(hpLossOnMovement);
	}

	private void Bleed(int hpLoss) {
		// A zero or negative amount skips both the message and the damage, so a bleed can hurt
		// only on turns or only on moves.
		if (hpLoss <= 0) {
			return;
		}
		LogMessage("_subject _verb for _damage damage.", "bleed|bleeds", hpLoss);
		actor.TakeDamage(null, Source, hpLoss, Attack.DamageType.Other);
	}

	public override void SaveToDictionary(Dictionary<string, object> dictionary) {
		base.SaveToDictionary(dictionary);
		dictionary.Add(TURN_KEY, hpLossOnTurn);
		dictionary.Add(MOVEMENT_KEY, hpLossOnMovement);
	}

	public override void LoadFromDictionary(Dictionary<string, object> dictionary) {
		base.LoadFromDictionary(dictionary);
		// Both keys are read by indexer, so they must be present, as SaveToDictionary writes them.
		hpLossOnTurn = (int)dictionary[TURN_KEY];
		hpLossOnMovement = (int)dictionary[MOVEMENT_KEY];
	}
}
