/*
This performs no action, and costs no time.  Occassionally useful
for things like updating the user interface.
*/

public class EmptyAction : Action {
    public EmptyAction( float duration ) {
        this.duration = duration;
    }

    public override int Cost() {
        return 0;
    }

    // Perform the action, return Succeed or Fail.
    public override ActionResult OnPerform() {
        return ActionResult.SUCCESS;
    }
}
