/*
 * Base brain for monsters, driven by a finite state machine of named states with a factory for
 * each state's handler. Each turn GetAction recomputes the FOV, returns a queued action if there
 * is one, passes any pending path-regeneration or position-change events to the current handler,
 * and lets the handler process the turn. The handler is replaced for as long as transitions keep
 * firing, and the final handler then supplies the action. Subclasses override the null-returning
 * hooks to add monster-specific choices. The state code, team and master index are saved and
 * loaded under keys prefixed with the brain key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterBrain : MonoBehaviour, IBrain, IPersistent
{
    public string stateCode;
    [HideInInspector]
    public ActionPool actionPool;
    /// <summary>
    /// Awake resets this to -1, and loading may overwrite it afterwards.
    /// </summary>
    public int masterIndex;
    protected static string BRAIN_KEY = "brain";

    private static string STATE_CODE_KEY = "_state_code";
    private static string TEAM_KEY = "_team";
    private static string MASTER_KEY = "_master";

    protected Actor actor;
    private FSM fsm;
    private Dictionary<string, Func<IStateHandler>> stateLookup;
    private IStateHandler state = null;
    private Visibility visibility;
    private Vector3 regeneratePosition;
    private bool updatePosition = false;

    protected int team;

    private IAction nextAction = null;

    void Awake() {
        actionPool = GetComponent<ActionPool>();
        actor = GetComponent<Actor>();
        visibility = GetComponent<Visibility>();

        // The machine starts dormant. No transition here leads into ambushing or following, and
        // following has no outgoing transition, so those states are entered only through
        // SetFsmState, SetFsm or loading.
        fsm = new FSM(
            "dormant",
            new Dictionary<FSM.StateTransition, string> {
                { new FSM.StateTransition("dormant", "wokeUp"), "wandering" },
                { new FSM.StateTransition("wandering", "fellAsleep"), "dormant" },
                { new FSM.StateTransition("wandering", "targetFound"), "attacking" },
                { new FSM.StateTransition("attacking", "targetLost"), "searching" },
                { new FSM.StateTransition("searching", "targetFound"), "attacking" },
                { new FSM.StateTransition("searching", "targetForgotten"), "wandering" },
                { new FSM.StateTransition("ambushing", "targetFound"), "attacking" }
            }
        );

        stateLookup = new Dictionary<string, Func<IStateHandler>> {
            {"dormant", () => { return new Dormant(); } },
            {"wandering", () => { return new Wandering(); } },
            {"attacking", () => { return new Attacking(); } },
            {"searching", () => { return new Searching(); } },
            {"ambushing", () => { return new Ambush(); } },
            {"following", () => { return new Following(); } }
        };

        // The first handler is created without Init, unlike the handlers created on later
        // transitions.
        state = stateLookup[fsm.currentState]();
        // Vector3.zero serves as the "no regeneration pending" marker that GetAction tests for.
        regeneratePosition = Vector3.zero;
        updatePosition = false;
        team = Constants.MONSTER_TEAM;

        masterIndex = -1;
    }

    public void SetFsm(FSM fsm) {
        this.fsm = fsm;
    }

    public bool NeedsInput() {
        return false;
    }

    public bool IsPlayer() {
        return false;
    }

    public virtual int GetTeam() {
        return team;
    }

    public virtual void SetTeam(int newTeam) {
        team = newTeam;
    }

    public void OnPositionChanged(Vector3 previousPosition) {
        updatePosition = true;
    }

    public void RegeneratePaths(Vector3 pos) {
        regeneratePosition = pos;
    }

    public string GetName() {
        return YokaiIndex.yokai[actor.yokaiIndex].yokaiName;
    }

    public virtual IAction GetAction() {
        actor.fov.Calculate(actor.game.level.mapLayer);

        // A queued action from SetNextAction takes the whole turn once and skips all state
        // processing, including pending events.
        if (nextAction != null) {
            IAction action = nextAction;
            nextAction = null;
            return action;
        }

        if (regeneratePosition != Vector3.zero) {
            state.OnRegeneratePaths(actor, regeneratePosition);
            regeneratePosition = Vector3.zero;
        }

        if (updatePosition) {
            updatePosition = false;
            state.OnPositionChanged(actor);
        }

        // A true result means the machine changed state. Each new handler is initialised with the
        // previous one, and chained transitions resolve within the same turn: for example,
        // searching can move to attacking before an action is requested.
        if (state.ProcessTurn(actor, fsm)) {
            IStateHandler newState = stateLookup[fsm.currentState]();
            newState.Init(actor, state);
            state = newState;

            while (state.ProcessTurn(actor, fsm)) {
                newState = stateLookup[fsm.currentState]();
                newState.Init(actor, state);
                state = newState;
            }

            // OnNewState is broadcast to the GameObject only when the actor is both visible and
            // inside the field of view.
            if (visibility.visible && visibility.inFov) {
                SendMessage("OnNewState", fsm);
            }
        }
        // Mirrors the current state into the public field.
        stateCode = fsm.currentState;
        return state.GetAction(actionPool);
    }

    public void SetNextAction(IAction action) {
        nextAction = action;
    }

    public virtual IAction GetInFightAction(Actor target) { return null; }

    public virtual IAction GetInSearchAction() { return null; }

    public virtual IAction GetWanderingAction() { return null; }

    public virtual IAction GetBeginAmbushAction() { return null; }

    public virtual void OnDied(Actor killer, Attack.DamageSource damageSource) { }

    public void OnKilled(IAction action, Actor victim) {
        if (actor.status.isSummoned) {
            // A summoned actor's kills are forwarded to its creator's brain with a null action,
            // and this repeats up a chain of summoners.
            actor.GetComponentInChildren<Summoned>().creator.brain.OnKilled(null, victim);
        }
    }

    /// <summary>
    /// Swaps the handler without Init. The caller must pass a handler that matches the state code.
    /// </summary>
    public void SetFsmState(IStateHandler state, string stateCode) {
        this.state = state;
        fsm.SetCurrentState(stateCode);
    }

    #region Ranking System

    public void OnNextRank(string rank) {
        GetComponent<Death>().dropExp = true;
        actor.characterProgression.SelectAbilities(true);
    }

    #endregion

    #region Persistent

    public virtual void SaveToDictionary(Dictionary<string, object> dictionary) {
        // A pending position change is flushed first, so the handler's saved data reflects the
        // current position.
        if (updatePosition) {
            updatePosition = false;
            state.OnPositionChanged(actor);
        }

        ((IPersistent) state).SaveToDictionary(dictionary);

        if (fsm.currentState != null && stateLookup.ContainsKey(fsm.currentState)) {
            // Only known state codes are written, so loading cannot look up an unknown factory
            // from a save made here. Dictionary.Add throws if a key is already present.
            dictionary.Add(BRAIN_KEY + STATE_CODE_KEY, fsm.currentState);
        }

        dictionary.Add(BRAIN_KEY + TEAM_KEY, team);
        dictionary.Add(BRAIN_KEY + MASTER_KEY, masterIndex);
    }

    public virtual void LoadFromDictionary(Dictionary<string, object> dictionary) {
        object o;

        if (dictionary.TryGetValue(BRAIN_KEY + MASTER_KEY, out o)) {
            masterIndex = (int) o;
        }

        // Without a saved state code, the state chosen in Awake stays. With one, a fresh handler
        // is created and restores its own data.
        if (dictionary.TryGetValue(BRAIN_KEY + STATE_CODE_KEY, out o)) {
            string stateCode = (string)o;
            fsm.SetCurrentState(stateCode);
            state = stateLookup[stateCode]();
            ((IPersistent) state).LoadFromDictionary(dictionary);
        }

        if (dictionary.TryGetValue(BRAIN_KEY + TEAM_KEY, out o)) {
            team = (int) o;
        }
    }

    #endregion
}
