/*
 * Tests creatures in a running game scene started through Play. Spawn places a monster beside the
 * player, runs a frame and recomputes visibility, and Count attaches a TurnCounter that a rest or
 * console command then drives. The tests check speed, blows and damage, death and drops, the
 * monster mind's states, timed status effects, log text templates, a serialized snapshot and a
 * turn listener that throws. Any listener added with AddComponent must be followed by
 * ScanComponentsImmediately before the next turn, or the executor does not call it.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>Counts the turns of the creature it is put on.</summary>
public class TurnCounter : MonoBehaviour, TurnExecutor.ITurnListener
{
	/// <summary>
	/// Raised once per TurnAction call; tests compare it with the number of rests taken.
	/// </summary>
	public int turns;
	public int Priority { get { return 0; } }
	public void TurnAction() { turns++; }
}

/// <summary>Fails on each turn of the creature it is put on, before its other parts act.</summary>
public class FailingPart : MonoBehaviour, TurnExecutor.ITurnListener
{
	public int Priority { get { return -1000; } }
	public void TurnAction() { throw new System.InvalidOperationException("a broken part"); }
}

public class ActorTests
{
	/// <summary>
	/// Looked up by name on every call, so it follows whichever scene Play last started.
	/// </summary>
	static World World() { return GameObject.Find("World").GetComponent<World>(); }

	static Actor Spawn(int yokai, Vector3 position)
	{
		Game game = Play.Game();
		Actor monster = World().PlaceMonsterDebug(game, game.level, yokai, position);
		EngineHost.RunFrame();
		// What the player sees is worked out again, as after every turn.
		game.level.DirtyVisibility();
		// Uses the player's field of view, so monsters placed in sight are seen before the next
		// action.
		game.level.RefreshVisibility(game.playerMonster.fov);
		return monster;
	}

	static TurnCounter Count(Actor actor)
	{
		var counter = actor.gameObject.AddComponent<TurnCounter>();
		// The executor's listener list is rescanned so the new counter is called from the next
		// turn on.
		actor.turnExecutor.ScanComponentsImmediately();
		return counter;
	}

	[Fact]
	public void EachCreatureActsAsOftenAsItsSpeedAllows()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		Vector3 p = Play.FreeTileBesidePlayer();
		// Two sleepers out of reach of each other's harm: a quick one and a slow one.
		Actor quick = Spawn(5, p);
		// The player's six rests below give the quick monster room for 11 to 13 turns at this
		// speed.
		quick.stats.speed = 200;
		TurnCounter quickTurns = Count(quick);
		TurnCounter playerTurns = Count(player);
		// Each rest is one player turn, so playerTurns must reach exactly 6.
		for (int i = 0; i < 6; i++) Play.Do("key Rest");
		Assert.Equal(6, playerTurns.turns);
		// Twice the speed, twice the turns (give or take the turn in progress).
		Assert.InRange(quickTurns.turns, 11, 13);
		Play.NoErrors();
	}

	[Fact]
	public void ABlowHitsOrMissesAndAHitLowersHp()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		Actor target = Spawn(2, Play.FreeTileBesidePlayer());
		int hp = target.stats.hp.currentValue;

		// An evasion of 1000 forces a miss, and the hp must not change.
		target.stats.bonusEvasion = 1000;
		Attack.Info missed = new Attack(5, player.stats.ToHit()).Perform(null, player, target);
		Assert.False(missed.hit);
		Assert.Equal(hp, target.stats.hp.currentValue);

		target.stats.bonusEvasion = 0;
		// The reverse: a to-hit of 1000 forces a hit. The test expects a blow built with 5 against
		// armour 1 to deal 4 and lower hp by the same 4.
		player.stats.bonusToHit = 1000;
		target.stats.armour = 1;
		Attack.Info hit = new Attack(5, player.stats.ToHit()).Perform(null, player, target);
		Assert.True(hit.hit);
		Assert.Equal(4, hit.damage);
		Assert.Equal(hp - 4, target.stats.hp.currentValue);
		Assert.Contains("You hit Chochin Obake for 4 damage.", Play.Log());
	}

	[Fact]
	public void ACreatureAtNoHpDiesTellsOthersAndDropsWhatItCarries()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		Vector3 at = Play.FreeTileBesidePlayer();
		Actor monster = Spawn(2, at);
		Item amulet = ItemIndex.MakeItem(5, at);
		monster.GetComponent<Inventory>().AddItem(amulet);
		var died = new List<int>();
		// Collects the actor index passed with each "died" event; exactly one entry, the
		// monster's, is expected.
		EventManager.StartListeningOneArg("died", index => died.Add((int)index));

		// Damage equal to the current hp brings it to zero, which must kill.
		monster.TakeDamage(null, player, monster.stats.hp.currentValue);
		Assert.True(monster.status.isDead);
		Assert.Equal(new List<int> { monster.actorIndex }, died);
		Assert.Null(game.level.ActorAt(at));
		Assert.Contains(amulet, game.level.ItemsAt(at).GetItems());
		Assert.Contains("Chochin Obake dies.", Play.Log());
		// After a frame the destroyed object compares equal to null through Unity's overloaded ==,
		// though the C# reference is still held.
		EngineHost.RunFrame();
		Assert.True(monster == null);
	}

	[Fact]
	public void ACreatureThatCannotDieKeepsOneHp()
	{
		Play.Start("InGameScene");
		Actor monster = Spawn(2, Play.FreeTileBesidePlayer());
		monster.status.canDie = false;
		// With canDie false, 100 damage must stop at 1 hp rather than kill.
		monster.TakeDamage(null, null, 100);
		Assert.False(monster.status.isDead);
		Assert.Equal(1, monster.stats.hp.currentValue);
	}

	[Fact]
	public void AMonstersMindFollowsItsTable()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor player = Play.Player();
		// A monster in another room, out of sight, sleeps.
		Cell far = null;
		// Keeps the last room that is both out of the player's view and more than 12 away. If none
		// qualifies, far stays null and the Spawn below throws.
		foreach (TileCell room in game.level.rooms)
		{
			if (!player.fov.InFov(new Vector3(room.cell.centerX, room.cell.centerY)) && Vector3.Distance(player.transform.position, new Vector3(room.cell.centerX, room.cell.centerY)) > 12) far = room.cell;
		}
		Actor monster = Spawn(2, new Vector3(far.centerX, far.centerY));
		var brain = monster.GetComponent<MonsterBrain>();
		// The first decision of a sleeping monster that cannot see the player leaves it dormant.
		brain.GetAction();
		Assert.Equal(AIStates.dormant, brain.stateCode);

		// Awake, it wanders; seeing the player it attacks.
		var wandering = new Wandering();
		// The wandering state is built and installed by hand, since waking it up is not what is
		// tested here.
		wandering.Init(monster, null);
		brain.SetFsmState(wandering, AIStates.wandering);
		brain.GetAction();
		Assert.Equal(AIStates.wandering, brain.stateCode);
		monster.SetPosition(Play.FreeTileBesidePlayer());
		// Moved beside the player, the monster's next action is a WalkAction and its state becomes
		// attacking.
		Assert.IsType<WalkAction>(brain.GetAction());
		Assert.Equal(AIStates.attacking, brain.stateCode);

		// Losing sight of the player it searches, and gives up after a while.
		monster.SetPosition(new Vector3(far.centerX, far.centerY));
		brain.GetAction();
		Assert.Equal(AIStates.searching, brain.stateCode);
		// The loop runs PATIENCE + 1 times, from 0 through PATIENCE. If PATIENCE were 5, that
		// would be six calls, after which searching must have given up.
		for (int i = 0; i <= Searching.PATIENCE; i++) brain.GetAction();
		Assert.Equal(AIStates.wandering, brain.stateCode);
	}

	[Fact]
	public void AStatusEffectWorksWhileItLastsAndIsThenRemoved()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		var effects = player.GetComponent<ActiveEffects>();
		var held = (Immobilized)StatusEffectIndex.MakeStatusEffect(Content.StatusEffect("Immobilized"));
		// Two turns: still held after the first rest and free, able to move again, after the
		// second.
		held.Init(2);
		effects.AddStatusEffect(held);
		int index = StatusEffectIndex.GetIndex(Content.StatusEffect("Immobilized"));
		Assert.True(effects.UnderEffect(index));
		Assert.False(player.status.canMove);

		Play.Do("key Rest");
		Assert.True(effects.UnderEffect(index));
		Play.Do("key Rest");
		Assert.False(effects.UnderEffect(index));
		Assert.True(player.status.canMove);
		Play.NoErrors();
	}

	[Fact]
	public void BurningFromTheConsoleHurtsOnEachTurnAndEnds()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		player.status.canDie = false;
		Actor monster = Spawn(2, Play.FreeTileBesidePlayer());
		int hp = monster.stats.hp.currentValue;
		Vector3 offset = monster.transform.position - player.transform.position;
		// Offsets are relative to the player, so the console command aims at the monster's tile.
		Play.Do("type Console sef " + offset.x + " " + offset.y + " 8 3");
		var effects = monster.GetComponent<ActiveEffects>();
		int burning = StatusEffectIndex.GetIndex(Content.StatusEffect("Burning"));
		Assert.True(effects.UnderEffect(burning));

		// DebugLog captures debug output written while the rests run. Over four rests the monster
		// must lose exactly 3 hp and lose the effect, with no "failed in" report.
		string debug = Play.DebugLog(() => { for (int i = 0; i < 4; i++) Play.Do("key Rest"); });
		Assert.Equal(hp - 3, monster.stats.hp.currentValue);
		Assert.Contains("Chochin Obake suffers 1 damage.", Play.Log());
		Assert.False(effects.UnderEffect(burning));
		Assert.DoesNotContain("failed in", debug);
		Play.NoErrors();
	}

	[Fact]
	public void LogMessagesFillTheirBlanksAndCountRepeats()
	{
		var log = new Log();
		// Each placeholder key is replaced by its value. A verb "a|b" takes its first form after
		// "you" and its second otherwise, and the sentence is capitalised: "you hit Oni." becomes
		// "You hit Oni.".
		log.AddMessage(new Dictionary<string, object> { { "message", "_subject _verb _object." }, { "_subject", "you" }, { "_verb", "hit|hits" }, { "_object", "Oni" } });
		// Here the subject is not "you", so both verbs take their second form: "hits" and "does".
		log.AddMessage(new Dictionary<string, object> { { "message", "_subject _verb _object, but _verb2 no damage." }, { "_subject", "Oni" }, { "_verb", "hit|hits" }, { "_object", "you" }, { "_verb2", "do|does" } });
		// The key "_starving!" swallows one '!' and puts back "starving!", leaving the trailing
		// "!!" as written.
		log.AddMessage(new Dictionary<string, object> { { "message", "You are _starving!!" }, { "_starving!", "starving!" } });
		// An identical message is not added again; the previous one's count goes to 2, so three
		// messages remain.
		log.AddMessage(new Dictionary<string, object> { { "message", "You are _starving!!" }, { "_starving!", "starving!" } });
		Assert.Equal("You hit Oni.", log.messages[0].text);
		Assert.Equal("Oni hits you, but does no damage.", log.messages[1].text);
		Assert.Equal("You are starving!!", log.messages[2].text);
		Assert.Equal(2, log.messages[2].count);
		Assert.Equal(3, log.messages.Count);
	}

	[Fact]
	public void AnActorsSnapshotBringsBackItsStatsEffectsAndMind()
	{
		Play.Start("InGameScene");
		Game game = Play.Game();
		Actor monster = Spawn(15, Play.FreeTileBesidePlayer());
		// Level, lost hp, a bleeding effect and the attacking state are all set before the
		// snapshot, so each can be checked after restore.
		monster.characterProgression.SetLevel(3);
		monster.stats.hp.Change(-5);
		var bleeding = (Bleeding)StatusEffectIndex.MakeStatusEffect(Content.StatusEffect("Bleeding"));
		bleeding.Init(null, 1, 1, 5);
		monster.GetComponent<ActiveEffects>().AddStatusEffect(bleeding);
		var brain = monster.GetComponent<MonsterBrain>();
		brain.GetAction();
		Assert.Equal(AIStates.attacking, brain.stateCode);

		var stream = new MemoryStream();
#pragma warning disable SYSLIB0011
		new BinaryFormatter().Serialize(stream, monster.TakeSnapshot());
		stream.Position = 0;
		var snapshot = (Actor.Snapshot)new BinaryFormatter().Deserialize(stream);
#pragma warning restore SYSLIB0011
		// The original is taken off the level and destroyed, with a frame run, before a new actor
		// is built from the snapshot.
		game.level.RemoveActor(monster);
		Object.Destroy(monster.gameObject);
		EngineHost.RunFrame();

		// Order matters here: make the yokai, give it the saved actorIndex, put it on the level at
		// the saved position, then Restore.
		Actor restored = YokaiIndex.MakeYokai(snapshot.yokaiIndex);
		restored.actorIndex = snapshot.actorIndex;
		restored.InitOnLevel(game, game.level, new Vector3(snapshot.x, snapshot.y));
		restored.Restore(game, snapshot);
		Assert.Equal(monster.stats.hp.currentValue, restored.stats.hp.currentValue);
		Assert.Equal(monster.stats.hp.maximumValue, restored.stats.hp.maximumValue);
		Assert.Equal(3, restored.characterProgression.level);
		Assert.True(restored.GetComponent<ActiveEffects>().UnderEffect(StatusEffectIndex.GetIndex(Content.StatusEffect("Bleeding"))));
		// The mind's state is read back through a fresh snapshot, whose parts dictionary holds it
		// under "brain_state_code".
		Assert.Equal(AIStates.attacking, restored.TakeSnapshot().parts["brain_state_code"]);
		Play.NoErrors();
	}

	[Fact]
	public void APartThatFailsOnItsTurnIsReportedAndTheOtherPartsStillAct()
	{
		Play.Start("InGameScene");
		Actor player = Play.Player();
		// Added before Count, so the rescan in Count registers this part too.
		player.gameObject.AddComponent<FailingPart>();
		TurnCounter turns = Count(player);
		string debug = Play.DebugLog(() => Play.Do("key Rest"));
		// The thrown exception must not stop the counter's turn, and its message must reach the
		// debug log.
		Assert.Equal(1, turns.turns);
		Assert.Contains("a broken part", debug);
		Play.NoErrors();
	}

	[Fact]
	public void APowerAddedLaterIsListedAnnouncedToThePoolsListenersAndSaved()
	{
		Play.Start("InGameScene");
		AnimatedAction[] onisPowers = YokaiIndex.yokai[0].prefab.GetComponent<ActionPool>().actions;
		Actor monster = Spawn(2, Play.FreeTileBesidePlayer());
		int count = monster.actionPool.GetAbilities().Length;
		monster.actionPool.AddAction(onisPowers[1]);
		Ability[] abilities = monster.actionPool.GetAbilities();
		Assert.Equal(count + 1, abilities.Length);
		// The saved level must be restored onto the same Ability object, so 2 is read back after
		// the temporary 0.
		abilities[count].level = 2;
		var saved = new Dictionary<string, object>();
		monster.actionPool.SaveToDictionary(saved);
		abilities[count].level = 0;
		monster.actionPool.LoadFromDictionary(saved);
		Assert.Equal(2, abilities[count].level);

		// A pool whose listener was set before it woke, as the editor leaves a scene's object.
		var holder = new GameObject("Pool");
		// The object is inactive while the pool is added and its listener attached, so the pool
		// wakes only at SetActive(true). A later AddAction must still reach the listener exactly
		// once.
		holder.SetActive(false);
		ActionPool configured = holder.AddComponent<ActionPool>();
		configured.actions = new[] { onisPowers[0] };
		int heard = 0;
		configured.onActionsUpdated.AddListener(() => heard++);
		holder.SetActive(true);
		configured.AddAction(onisPowers[1]);
		Assert.Equal(1, heard);
		Play.NoErrors();
	}
}
