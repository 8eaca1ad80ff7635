using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The creature on every yokai object, player or monster. It links the parts of the creature
/// (brain, stats, status, sight, energy, actions), stands on a Level, moves, fights, dies, and
/// saves itself as a Snapshot.
/// </summary>
public class Actor : MonoBehaviour
{
	[Serializable]
	public class Snapshot
	{
		public int actorIndex;
		public int yokaiIndex;
		public float x;
		public float y;
		public bool facingRight;
		public Energy.Snapshot energy;
		/// <summary>
		/// What every IPersistent part of the creature saved, under its own keys.
		/// </summary>
		public Dictionary<string, object> parts;

		public Snapshot(Actor actor) {
			actorIndex = actor.actorIndex;
			yokaiIndex = actor.yokaiIndex;
			x = actor.transform.position.x;
			y = actor.transform.position.y;
			facingRight = actor.facingRight;
			energy = actor.energy.TakeSnapshot();
			parts = new Dictionary<string, object>();
			foreach (IPersistent part in actor.GetComponents<IPersistent>()) {
				part.SaveToDictionary(parts);
			}
		}
	}

	[HideInInspector] public int actorIndex;
	[HideInInspector] public int yokaiIndex;
	[HideInInspector] public bool facingRight = true;
	/// <summary>
	/// Where the actor stood before its last move; zero means no step to remember.
	/// </summary>
	[HideInInspector] public Vector3 previousPosition;
	/// <summary>
	/// The child that holds the creature's sprite and animator.
	/// </summary>
	public GameObject puppet;

	[HideInInspector] public Game game;
	public IBrain brain;
	[HideInInspector] public Attributes stats;
	[HideInInspector] public Status status;
	[HideInInspector] public FOV fov;
	[HideInInspector] public Visibility visibility;
	[HideInInspector] public Energy energy;
	[HideInInspector] public CharacterProgression characterProgression;
	[HideInInspector] public TurnExecutor turnExecutor;
	[HideInInspector] public ActionPool actionPool;
	[HideInInspector] public Traversability traversability;

	private Animator animator;
	private AnimatedAction savedAction;
	private Vector3 positionAtTurnStart;

	public int Team {
		get { return brain.GetTeam(); }
	}

	void Awake() {
		brain = GetComponent<IBrain>();
		stats = GetComponent<Attributes>();
		status = GetComponent<Status>();
		fov = GetComponent<FOV>();
		visibility = GetComponent<Visibility>();
		energy = GetComponent<Energy>();
		characterProgression = GetComponent<CharacterProgression>();
		turnExecutor = GetComponent<TurnExecutor>();
		actionPool = GetComponent<ActionPool>();
		traversability = GetComponent<Traversability>();
		animator = GetComponentInChildren<Animator>();
	}

	/// <summary>
	/// Puts the actor on a level at a position; an occupied tile moves it to the nearest free one.
	/// </summary>
	public void InitOnLevel(Game game, Level level, Vector3 position) {
		this.game = game;
		transform.position = position;
		previousPosition = Vector3.zero;
		fov.SetMap(level.mapLayer);
		level.AddActor(this);
		level.DirtyUnitVisibility();
	}

	public string GetName() {
		return brain.GetName();
	}

	/// <summary>
	/// Hands the body to another mind. The brain it had is removed, so that it no longer acts on
	/// the body (a monster brain would pick new power levels at each level-up).
	/// </summary>
	public void SwitchBrains(IBrain newBrain) {
		if (brain != newBrain && brain is MonoBehaviour) {
			Destroy((MonoBehaviour)brain);
		}
		brain = newBrain;
	}

	/// <summary>
	/// Forgets the last step and any action waiting for its animation, as a new mind takes over.
	/// </summary>
	public void ClearMemory() {
		previousPosition = Vector3.zero;
		savedAction = null;
	}

	/// <summary>
	/// The brain's next action, bound to this actor; null when the player has not chosen yet.
	/// </summary>
	public IAction GetAction() {
		positionAtTurnStart = transform.position;
		IAction action = brain.GetAction();
		if (action != null) {
			action.Bind(this);
		}
		return action;
	}

	/// <summary>
	/// Pays for the action, applies the effects of a tile the actor arrived on and runs its
	/// per-turn parts. Returns true when the turn passes to the next actor: the actor died or
	/// left the level, or has no energy left for another action.
	/// </summary>
	public bool FinishTurn(IAction action) {
		if (status.isDead || !game.level.HasActor(this)) {
			return true;
		}
		int cost = action.Cost();
		energy.Spend(cost);
		if (cost > 0) {
			if (transform.position != positionAtTurnStart) {
				game.level.ApplyEffects(this);
			}
			if (!status.isDead) {
				turnExecutor.ExecuteTurn(this);
			}
		}
		return status.isDead || !energy.CanTakeTurn();
	}

	/// <summary>
	/// Plays the action's animation; its effect lands halfway through it, when the blow
	/// connects, and at once when there is nothing to play.
	/// </summary>
	public void SaveAction(AnimatedAction action, string animationTrigger) {
		BroadcastMessage("OnSaveAction", SendMessageOptions.DontRequireReceiver);
		if (animator != null && !string.IsNullOrEmpty(animationTrigger)) {
			animator.SetTrigger(animationTrigger);
		}
		savedAction = action;
		float delay = action.duration / 2;
		if (delay > 0) {
			StartCoroutine(PerformSavedAction(action, delay));
		} else {
			PerformSavedAction(action);
		}
	}

	private IEnumerator PerformSavedAction(AnimatedAction action, float delay) {
		yield return new WaitForSeconds(delay);
		PerformSavedAction(action);
	}

	private void PerformSavedAction(AnimatedAction action) {
		if (savedAction != action) {
			return;
		}
		savedAction = null;
		action.OnDelayedPerform();
	}

	public void OnFacingDirectionChanged(float dx) {
		if (dx == 0 || (dx > 0) == facingRight) {
			return;
		}
		facingRight = dx > 0;
		if (puppet != null) {
			Vector3 scale = puppet.transform.localScale;
			puppet.transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
		}
	}

	public void SetPosition(Vector3 position) {
		SetPosition(position, true);
	}

	/// <summary>
	/// Moves the actor on its level and tells its parts where it came from.
	/// </summary>
	public void SetPosition(Vector3 position, bool regeneratePaths) {
		Vector3 from = transform.position;
		previousPosition = from;
		game.level.MoveActor(from, position, regeneratePaths);
		transform.position = position;
		SendMessage("OnPositionChanged", from, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Ground the actor may stand on: walkable, or a wall or greenery its traversability lets it
	/// into. Whether another actor stands there is left to the caller (walking into an ally swaps
	/// places).
	/// </summary>
	public bool CanOccupy(Vector3 position) {
		Level level = game.level;
		int x = (int)position.x;
		int y = (int)position.y;
		if (x < 0 || y < 0 || x >= level.width || y >= level.height || level.mapLayer[y, x] == null) {
			return false;
		}
		TileMetaInfo tile = level.mapLayer[y, x];
		return tile.traversable
			|| (tile.wall && traversability != null && traversability.outerWalls)
			|| (tile.greenStuff && traversability != null && traversability.greenStuff);
	}

	/// <summary>
	/// Other living actors in sight, nearest first.
	/// </summary>
	public List<Actor> ActorsInFov() {
		List<Actor> seen = new List<Actor>();
		foreach (Actor other in game.level.GetActors()) {
			if (other != this && !other.status.isDead && fov.InFov(other.transform.position)) {
				seen.Add(other);
			}
		}
		seen.Sort((a, b) => Vector3.Distance(transform.position, a.transform.position).CompareTo(Vector3.Distance(transform.position, b.transform.position)));
		return seen;
	}

	/// <summary>
	/// Actors in sight, not invisible, whose team this actor's team is hostile to; nearest first.
	/// </summary>
	public List<Actor> VisibleHostiles() {
		List<Actor> hostiles = new List<Actor>();
		foreach (Actor other in ActorsInFov()) {
			if (other.visibility.visible && Constants.FACTIONS_RELATIONS[Team, other.Team] == Constants.X) {
				hostiles.Add(other);
			}
		}
		return hostiles;
	}

	public bool CanSeeHostiles() {
		return VisibleHostiles().Count > 0;
	}

	public List<Pile> ItemsInFov() {
		List<Pile> piles = new List<Pile>();
		foreach (Pile pile in game.level.GetItems()) {
			if (fov.fovMap[pile.y, pile.x] == fov.id) {
				piles.Add(pile);
			}
		}
		return piles;
	}

	public bool CanSeeEffect(int effectIndex) {
		foreach (EffectPile pile in game.level.GetEffects()) {
			if (fov.fovMap[pile.y, pile.x] == fov.id && pile.Contains(effectIndex)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A melee blow at the actor with that actor index: the damage dice and to-hit of this actor
	/// against the defender's evasion and armour.
	/// </summary>
	public Attack.Info AttackAnother(IAction action, int defenderIndex) {
		Actor defender = game.level.GetActorByIndex(defenderIndex);
		if (defender == null) {
			return Attack.Info.Miss;
		}
		OnFacingDirectionChanged(defender.transform.position.x - transform.position.x);
		Attack attack = new Attack(stats.Damage(), stats.ToHit());
		return attack.Perform(action, this, defender);
	}

	/// <summary>
	/// Sets the defender's side of an attack; parts of the creature (status effects) may change it
	/// through OnDefend.
	/// </summary>
	public Attack Defend(Attack attack, Actor attacker) {
		attack.evasion = stats.Evasion();
		attack.armour = stats.Armour();
		BroadcastMessage("OnDefend", attack, SendMessageOptions.DontRequireReceiver);
		return attack;
	}

	public void TakeDamage(IAction action, Actor attacker, int damage, Attack.DamageType damageType = Attack.DamageType.Physical, Attack.DamageSource damageSource = Attack.DamageSource.EnemyDamage) {
		TakeDamage(action, attacker, Attack.Info.Hit(damage, damageType, damageSource));
	}

	/// <summary>
	/// Loses the damage from hp and dies at 0; an actor that cannot die keeps 1 hp.
	/// </summary>
	public void TakeDamage(IAction action, Actor attacker, Attack.Info info) {
		if (status.isDead) {
			return;
		}
		stats.hp.Change(-info.damage);
		if (attacker != null && attacker != this) {
			PlayerBrain player = attacker.brain as PlayerBrain;
			if (player != null) {
				player.OnDamageDealt(info.damage);
			}
		}
		if (stats.hp.currentValue <= 0) {
			if (status.canDie) {
				Die(action, attacker, info.damageSource);
			} else {
				stats.hp.Set(1);
			}
		}
	}

	/// <summary>
	/// Leaves the level, tells both brains, then the parts of the creature ("Died": drops, corpse,
	/// revival) and everyone listening to "died". A player that no revival replaced ends the game.
	/// </summary>
	private void Die(IAction action, Actor killer, Attack.DamageSource damageSource) {
		status.isDead = true;
		Level level = game.level;
		level.RemoveActor(this);
		level.DirtyVisibility();

		if (killer != null && killer != this && !killer.status.isDead) {
			killer.brain.OnKilled(action, this);
		}
		brain.OnDied(killer, damageSource);
		SendMessage("Died", SendMessageOptions.DontRequireReceiver);
		EventManager.TriggerEventOneArg("died", actorIndex);

		if (brain.IsPlayer() && game.playerMonster == this) {
			game.GameOver();
		}
	}

	/// <summary>
	/// The "Die" message: a creature whose time is over (a Hibiki's lifetime) dies with no killer.
	/// </summary>
	private void Die() {
		Die(null, null, Attack.DamageSource.EnemyDamage);
	}

	public Snapshot TakeSnapshot() {
		return new Snapshot(this);
	}

	/// <summary>
	/// Called on a fresh actor of the same yokai already put on the level: the stats come first,
	/// so that parts restored after them (amulets put on again) start from the saved values.
	/// </summary>
	public void Restore(Game game, Snapshot snapshot) {
		this.game = game;
		energy.Restore(snapshot.energy);
		if (!snapshot.facingRight) {
			OnFacingDirectionChanged(-1);
		}
		stats.LoadFromDictionary(snapshot.parts);
		foreach (IPersistent part in GetComponents<IPersistent>()) {
			if (part != (IPersistent)stats) {
				part.LoadFromDictionary(snapshot.parts);
			}
		}
	}
}
