using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A power that needs a target. Its TargetingPart asks it for a targeting request, hands it the
/// chosen trajectory (picked by the player in the Targeting drawer, or worked out from the request
/// for monsters) and lets it finish before the power is performed.
/// </summary>
public interface TargetingAction {
	/// <summary>
	/// The request: "shooter", "mode" and "level", plus the keys the mode reads ("range", "dir",
	/// "cursor", "los", "targets", ...). See TargetingEventArgs.
	/// </summary>
	Dictionary<string, object> CreateTargetingEvent(List<IAction> actions, GameResult gameResult);
	/// <summary>
	/// Receives {"trajectory": Vector2[]}; false refuses the target.
	/// </summary>
	bool OnTargetSelected(Dictionary<string, object> args);
	/// <summary>
	/// Called once the target is settled, just before the power plays; sets the blocking time.
	/// </summary>
	void OnTargetConfirmed(List<IAction> actions, GameResult gameResult);
}
