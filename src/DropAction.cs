using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Any failed check leaves both the inventory and the level unchanged.
/// </summary>
public class DropAction : Action {
    /*
    This action removes an item from the inventory and
    places it in the level at the same location.
    */

    // data needed to take action
    Item item;

    // Constructor
    public DropAction( Item item ) {
        this.item = item;
    }

    // Do it already
    override public ActionResult OnPerform() {
        // Fetch inventory and assure that we can do this
        Inventory inventory = actor.GetComponent<Inventory>();
        if ( inventory == null ) {
            return Fail();
        }

        // Assure that carried has something in it
        if ( inventory.Count == 0 ) {
            return Fail();
        }

        // Test if the item object isn't lost.
        if ( item == null ) {
            return Fail();
        }

        // Test if the item is in the inventory.
        if ( !inventory.Contains( item ) ) {
            EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", "Thing you are trying to drop is not in the inventory" } } );
            return Fail();
        }

        // See if an effect on the square handles dropping the item;
        // the first effect that handles it disposes of it.
        bool itemDisposed = false;
        // When a tile effect takes the item, it is neither placed on the level nor logged, yet it
        // still leaves the inventory.
        EffectPile pile = game.level.EffectsAt( actor.transform.position );
        if ( pile != null ) {
            foreach ( Effect effect in pile.GetEffects() ) {
                if ( effect.HandleItem( item ) ) {
                    itemDisposed = true;
                    break;
                }
            }
        }
        if ( !itemDisposed ) {
            // Reposition item
            item.transform.position = actor.transform.position;

            // Hand item to level
            game.level.AddItem( item );

            EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", "_subject _verb _object." },
                                                                                 { "_subject", actor.GetName() },
                                                                                 { "_verb", "drop|drops" },
                                                                                 { "_object", item.itemName }
            } );
        }

        // Let the inventory go of the item
        inventory.RemoveItem( item );
        EventManager.TriggerEventNoArgs( "inventory update" );
        // Assumes the item has a Takable component.
        EventManager.TriggerEventOneArg( "play sfx", item.GetComponent<Takable>().dropSfx );

        // Indicate successful drop
        return Succeed();
    }
}
