/// <summary>
/// The interaction drawer's side of a transfer: an item moved off the ground is picked up.
/// </summary>
public class InteractionTransferManager : TransferManager {
    public override IAction TransferAction(Item item) {
        return new PickUpAction(item);
    }
}
