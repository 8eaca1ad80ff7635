using System.Collections.Generic;

/// <summary>
/// A monster's mind as named states: an event moves it to the state the table gives for (current
/// state, event); an event the table does not list leaves the state as it is.
/// </summary>
public class FSM
{
	public class StateTransition
	{
		readonly string state;
		readonly string command;

		public StateTransition(string state, string command) {
			this.state = state;
			this.command = command;
		}

		public override bool Equals(object obj) {
			StateTransition other = obj as StateTransition;
			return other != null && state == other.state && command == other.command;
		}

		public override int GetHashCode() {
			return 17 + 31 * state.GetHashCode() + 31 * 31 * command.GetHashCode();
		}
	}

	public string currentState;
	private Dictionary<StateTransition, string> transitions;

	public FSM(string initialState, Dictionary<StateTransition, string> transitions) {
		this.currentState = initialState;
		this.transitions = transitions;
	}

	public void MoveNext(string command) {
		string next;
		if (transitions.TryGetValue(new StateTransition(currentState, command), out next)) {
			currentState = next;
		}
	}

	public void SetCurrentState(string state) {
		currentState = state;
	}
}
