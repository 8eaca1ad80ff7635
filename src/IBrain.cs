/// <summary>
/// Contract for an actor's controller: it chooses actions or waits for input, holds a team,
/// receives death and kill callbacks, and supplies per-state actions to an FSM.
/// </summary>
public interface IBrain {
	string GetName();
	IAction GetAction();
	bool NeedsInput();

	int GetTeam();
	void SetTeam(int newTeam);

	void OnDied(Actor killer, Attack.DamageSource damageSource);
	void OnKilled(IAction action, Actor victim);

	void SetFsmState(IStateHandler state, string stateCode);
	IAction GetInFightAction(Actor target);
	IAction GetInSearchAction();
	IAction GetWanderingAction();

	bool IsPlayer();
	void SetFsm(FSM fsm);
	void SetNextAction(IAction action);
}
