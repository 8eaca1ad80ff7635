using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts a demon body (of the caster's level) in the caster's place. The caster's body is kept as
/// a snapshot in the demon's DemonFormEffect, which brings it back when the form ends. The
/// demon keeps the caster's actor index, so its summons, ground effects and saves stay its own.
/// </summary>
public class DemonForm : Action {

	private GameObject demonPrefab;
	private GameObject demonFormEffect;
	private int turns;
	private bool scales;

	public DemonForm(GameObject demonPrefab, GameObject demonFormEffect, int turns, bool scales, float duration) {
		this.demonPrefab = demonPrefab;
		this.demonFormEffect = demonFormEffect;
		this.turns = turns;
		this.scales = scales;
		this.duration = duration;
	}

	public override ActionResult OnPerform() {
		if (scales) {
			// At max level the form lasts longer by the scaling number.
			turns += actor.characterProgression.AbilityScalingNumber();
		}

		if (actor.visibility.playerVisible) {
			EventManager.TriggerEvent("log", new Dictionary<string, object> {
				{"message", "_subject _verb into a demon!"},
				{"_subject", actor.GetName()},
				{"_verb", "turn|turns"}
			});
		}

		// The player's belongings go over to the demon, so they are taken out before the former
		// body is kept; a monster's stay with its former body.
		List<Item> belongings = actor.brain.IsPlayer() ? actor.GetComponent<Inventory>().RemoveAllItems() : new List<Item>();
		Actor.Snapshot formerBody = actor.TakeSnapshot();

		Actor demon = YokaiIndex.MakeYokai(demonPrefab, actor.transform.position);
		demon.actorIndex = actor.actorIndex;
		demon.characterProgression.SetLevel(actor.characterProgression.level);
		ChangeBody(actor, demon, null, belongings);

		DemonFormEffect form = (DemonFormEffect)StatusEffectIndex.MakeStatusEffect(demonFormEffect);
		form.Init(formerBody, turns);
		demon.GetComponent<ActiveEffects>().AddStatusEffect(form);

		return Succeed();
	}

	/// <summary>
	/// Puts the body to on the level in place of the body from, which leaves the level and is
	/// destroyed. to is a fresh actor: restored from the snapshot when one is given (as the level
	/// restores its actors), otherwise it takes from's side and facing. For the player, to also
	/// gets the belongings, the hunger and the player's control, as in a revival.
	/// </summary>
	public static void ChangeBody(Actor from, Actor to, Actor.Snapshot snapshot, List<Item> belongings) {
		Game game = from.game;
		Level level = game.level;
		Vector3 position = from.transform.position;
		bool isPlayer = from.brain.IsPlayer();

		level.RemoveActor(from);
		to.InitOnLevel(game, level, position);
		if (snapshot != null) {
			to.Restore(game, snapshot);
		} else if (!from.facingRight) {
			to.OnFacingDirectionChanged(-1);
		}

		if (isPlayer) {
			// isDead keeps the amulets from announcing themselves again while they are put in.
			to.status.isDead = true;
			to.GetComponent<Inventory>().AddBunchOfItems(belongings);
			to.status.isDead = false;
			to.GetComponent<Hunger>().Sync(from.GetComponent<Hunger>());
			game.MakeMonsterIntoPlayer(to);

			PlayerBrain brain = (PlayerBrain)to.brain;
			brain.OnPositionChanged(Vector3.zero);
			brain.Sync((PlayerBrain)from.brain);
		} else if (snapshot == null) {
			to.brain.SetTeam(from.Team);
		}
		level.DirtyVisibility();

		// The old body is gone: marked dead, a turn it is taking ends with it.
		from.status.isDead = true;
		Object.Destroy(from.gameObject);
	}
}
