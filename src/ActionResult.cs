/*
 * Outcome of an action: succeeded and done flags, or a replacement action to run instead. SUCCESS,
 * FAILURE and NOT_DONE are shared instances, and the replacement form counts as done but not
 * succeeded.
 */
using UnityEngine;

public class ActionResult {

    public static readonly ActionResult SUCCESS = new ActionResult(true, true);
    public static readonly ActionResult FAILURE = new ActionResult(false, true);
    public static readonly ActionResult NOT_DONE = new ActionResult(true, false);

    public readonly IAction alternative;
    public readonly bool succeeded;
    public readonly bool done;

    public ActionResult(bool succeeded, bool done)
    {
        this.succeeded = succeeded;
        this.done = done;
        this.alternative = null;
    }

    public ActionResult(IAction alternative)
    {
        this.alternative = alternative;
        this.succeeded = false;
        this.done = true;
    }
}
