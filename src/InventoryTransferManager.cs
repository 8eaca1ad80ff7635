/// <summary>
/// The inventory drawer's side of a transfer: an item moved out of the inventory is dropped.
/// </summary>
public class InventoryTransferManager : TransferManager {
    public override IAction TransferAction(Item item) {
        return new DropAction(item);
    }
}
