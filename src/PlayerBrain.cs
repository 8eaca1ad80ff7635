using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The brain of the creature the player plays. Its actions come from input (SetNextAction); it
/// keeps the run's score, the player's name and the last comment for the ending, records kills,
/// damage and meals in the lifetime stats, and feeds the HUD drawers.
/// </summary>
public class PlayerBrain : MonoBehaviour, IBrain, TurnExecutor.ITurnListener
{
	/// <summary>
	/// How the player is named in the log ("you hit", "your life force").
	/// </summary>
	public const string PLAYER_NAME = "you";
	/// <summary>
	/// Dictionary events the inventory and interaction drawers listen to (their updateEventCode).
	/// </summary>
	public const string INVENTORY_CONTENTS = "inventory contents";
	public const string INTERACTIONS_CONTENTS = "interactions contents";

	[Serializable]
	public class Snapshot
	{
		public int score;
		public string comment;
		public string givenName;
		public int team;
		public int points;

		public Snapshot(PlayerBrain brain) {
			score = brain.score;
			comment = brain.comment;
			givenName = brain.givenName;
			team = brain.team;
			points = brain.points;
		}
	}

	[HideInInspector] public ActionPool actionPool;
	[HideInInspector] public int score;
	[HideInInspector] public string comment = "";
	[HideInInspector] public string givenName = "";
	/// <summary>
	/// Ability points not spent yet: one comes with each level, the powers panel spends them.
	/// </summary>
	[HideInInspector] public int points;
	/// <summary>
	/// Set while an ability chosen by the player is being performed; the game clears it when the
	/// step ends.
	/// </summary>
	[HideInInspector] public bool ignoringInput;

	private Actor actor;
	private Stats stats;
	private IAction nextAction;
	private int team = Constants.PLAYER_TEAM;
	private int killsThisTurn;
	private int damageThisTurn;

	void Awake() {
		actor = GetComponent<Actor>();
		actionPool = GetComponent<ActionPool>();
	}

	void OnEnable() {
		EventManager.StartListeningOneArg("use ability", UseAbilityListener);
		EventManager.StartListeningNoArgs("inventory update", InventoryUpdateListener);
		EventManager.StartListeningNoArgs("interactions update", InteractionsUpdateListener);
		EventManager.StartListeningNoArgs("trigger ability update", AbilityUpdateListener);
		EventManager.StartListeningOneArg("ability upgrade", AbilityUpgradeListener);
		EventManager.StartListeningNoArgs("show powers", ShowPowersListener);
		EventManager.StartListening("last comment", LastCommentListener);
		EventManager.StartListening("player name", PlayerNameListener);
	}

	void OnDisable() {
		EventManager.StopListeningOneArg("use ability", UseAbilityListener);
		EventManager.StopListeningNoArgs("inventory update", InventoryUpdateListener);
		EventManager.StopListeningNoArgs("interactions update", InteractionsUpdateListener);
		EventManager.StopListeningNoArgs("trigger ability update", AbilityUpdateListener);
		EventManager.StopListeningOneArg("ability upgrade", AbilityUpgradeListener);
		EventManager.StopListeningNoArgs("show powers", ShowPowersListener);
		EventManager.StopListening("last comment", LastCommentListener);
		EventManager.StopListening("player name", PlayerNameListener);
	}

	public string GetName() {
		return PLAYER_NAME;
	}

	/// <summary>
	/// While the creature is an object (charging a power) its turns pass without input.
	/// </summary>
	public bool NeedsInput() {
		return nextAction == null && !actor.status.isObject;
	}

	public IAction GetAction() {
		IAction action = nextAction;
		nextAction = null;
		if (action == null && actor.status.isObject) {
			action = new RestAction();
		}
		return action;
	}

	/// <summary>
	/// Ignored while the creature is an object: only the charged power may be queued then.
	/// </summary>
	public void SetNextAction(IAction action) {
		if (!actor.status.isObject) {
			nextAction = action;
		}
	}

	public bool IsPlayer() {
		return true;
	}

	public int GetTeam() {
		return team;
	}

	public void SetTeam(int newTeam) {
		team = newTeam;
	}

	/// <summary>
	/// The ending's comment names the cause and the floor, as in "starved on level 3".
	/// </summary>
	public void OnDied(Actor killer, Attack.DamageSource damageSource) {
		string cause = damageSource == Attack.DamageSource.HungerDamage ? "starved" : "killed";
		comment = cause + " on level " + (actor.game.currentLevelIndex + 1);
	}

	public void OnKilled(IAction action, Actor victim) {
		if (!YokaiIndex.yokai[victim.yokaiIndex].countsAsKill) {
			return;
		}
		killsThisTurn++;
		score += 10 * (YokaiIndex.yokai[victim.yokaiIndex].tier + 1);
		if (stats != null) {
			stats.totalKills++;
			stats.BumpUpCounter(stats.creaturesVanquished, victim.yokaiIndex);
		}
	}

	public void OnDamageDealt(int damage) {
		damageThisTurn += damage;
	}

	// The player has no mind for the game to steer: its choices come from input.
	public void SetFsmState(IStateHandler state, string stateCode) { }
	public void SetFsm(FSM fsm) { }
	public IAction GetInFightAction(Actor target) { return null; }
	public IAction GetInSearchAction() { return null; }
	public IAction GetWanderingAction() { return null; }

	public int Priority {
		get { return Constants.BRAIN_PRIORITY; }
	}

	/// <summary>
	/// Closes the turn's tallies into the lifetime records.
	/// </summary>
	public void TurnAction() {
		if (stats != null) {
			stats.maxKillsPerTurn = Mathf.Max(stats.maxKillsPerTurn, killsThisTurn);
			stats.maxDamagePerTurn = Mathf.Max(stats.maxDamagePerTurn, damageThisTurn);
		}
		killsThisTurn = 0;
		damageThisTurn = 0;
	}

	public void SetUpStats(Stats stats) {
		this.stats = stats;
	}

	/// <summary>
	/// Takes over the run from the brain of a body the player has left (a revival).
	/// </summary>
	public void Sync(PlayerBrain other) {
		score = other.score;
		comment = other.comment;
		givenName = other.givenName;
		team = other.team;
		points = other.points;
		stats = other.stats;
		killsThisTurn = other.killsThisTurn;
		damageThisTurn = other.damageThisTurn;
	}

	public Snapshot TakeSnapshot() {
		return new Snapshot(this);
	}

	public void Restore(Snapshot snapshot) {
		score = snapshot.score;
		comment = snapshot.comment;
		givenName = snapshot.givenName;
		team = snapshot.team;
		points = snapshot.points;
		EventManager.TriggerEventOneArg("ability points", points);
	}

	/// <summary>
	/// The view follows the player, and the interaction drawer shows what lies on the new tile.
	/// </summary>
	public void OnPositionChanged(Vector3 previousPosition) {
		actor.game.level.DirtyVisibility();
		InteractionsUpdateListener();
	}

	void OnItemsChanged() {
		InteractionsUpdateListener();
	}

	void OnConsumed(int itemIndex) {
		if (stats == null) {
			return;
		}
		switch (ItemIndex.CategoryCode(itemIndex)) {
			case ItemIndex.FOOD_CATEGORY:
				stats.BumpUpCounter(stats.foodConsumed, itemIndex);
				break;
			case ItemIndex.CORPSES_CATEGORY:
				stats.BumpUpCounter(stats.corpsesConsumed, itemIndex);
				break;
			case ItemIndex.ALCOHOL_CATEGORY:
				stats.sakeEnjoyed++;
				break;
		}
	}

	/// <summary>
	/// Each level brings an ability point, spent in the powers panel.
	/// </summary>
	void OnNextRank(string rank) {
		EventManager.TriggerEvent("log", new Dictionary<string, object> {
			{"message", "You have reached level " + (actor.characterProgression.level + 1) + "!"}
		});
		points++;
		EventManager.TriggerEventOneArg("ability points", points);
	}

	/// <summary>
	/// Readies the pooled action of that slot for the player (so a power asks for its target) and
	/// steps the game with it.
	/// </summary>
	private void UseAbilityListener(object actionIndexObject) {
		if (ignoringInput) {
			return;
		}
		AnimatedAction action = actionPool.GetAction((int)actionIndexObject);
		if (action == null) {
			return;
		}
		ignoringInput = true;
		action.Init(null);
		EventManager.TriggerEventOneArg("step game", action);
	}

	private void InventoryUpdateListener() {
		Inventory inventory = GetComponent<Inventory>();
		EventManager.TriggerEvent(INVENTORY_CONTENTS, new Dictionary<string, object> {
			{"things", new List<Thing>(inventory.GetItems().ToArray())},
			{"max things", inventory.size}
		});
	}

	private void InteractionsUpdateListener() {
		List<Thing> things = new List<Thing>();
		if (actor.game != null && actor.game.level != null) {
			Pile pile = actor.game.level.ItemsAt(actor.transform.position);
			if (pile != null) {
				things.AddRange(pile.GetItems().ToArray());
			}
		}
		EventManager.TriggerEvent(INTERACTIONS_CONTENTS, new Dictionary<string, object> {
			{"things", things},
			{"max things", Pile.SIZE}
		});
	}

	private void AbilityUpdateListener() {
		EventManager.TriggerEventOneArg("ability update", actionPool.GetAbilities());
	}

	/// <summary>
	/// Spends a point on the next level of the power at that index, if the creature's level has
	/// reached it (as CharacterProgression.SelectAbilities allows); -1 only refreshes the drawers.
	/// </summary>
	private void AbilityUpgradeListener(object indexObject) {
		int index = (int)indexObject;
		Ability[] abilities = actionPool.GetAbilities();
		if (index >= 0 && points > 0) {
			Ability ability = abilities[index];
			if (ability.upgradable && ability.level < Ability.MAX_LEVEL
				&& actor.characterProgression.level >= ability.actorMinLevel[ability.level + 1]) {
				ability.level++;
				points--;
			}
		}
		EventManager.TriggerEventOneArg("ability update", abilities);
		EventManager.TriggerEventOneArg("ability points", points);
	}

	/// <summary>
	/// The powers panel is shown the player's creature and the points it has to spend.
	/// </summary>
	private void ShowPowersListener() {
		EventManager.TriggerEvent("show powers", new Dictionary<string, object> {
			{"actor", actor},
			{"points", points}
		});
	}

	/// <summary>
	/// "level" asks for the floor to be added to the comment; "game over" ends the run (giving up).
	/// </summary>
	private void LastCommentListener(Dictionary<string, object> args) {
		comment = (string)args["comment"];
		if (args.ContainsKey("level")) {
			comment += " on level " + (actor.game.currentLevelIndex + 1);
		}
		if (args.ContainsKey("game over")) {
			actor.game.GameOver();
		}
	}

	private void PlayerNameListener(Dictionary<string, object> args) {
		givenName = (string)args["name"];
	}
}
