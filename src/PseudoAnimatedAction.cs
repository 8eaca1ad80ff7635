/*
 * Performs at once without animation, blocking for the duration and running the delayed perform
 * step directly.
 */
using System.Collections.Generic;

public class PseudoAnimatedAction : AnimatedAction {

	public override void Init(params object[] args)
	{
	}

	public override ActionResult Perform (List<IAction> actions, GameResult gameResult)
	{
		gameResult.blockingTime = duration;
		OnDelayedPerform();
		return action.Succeed();
	}
}
