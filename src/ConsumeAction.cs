/*
 * Action in which the actor eats an Edible item. It logs a reason and fails if a Diet rejects the
 * item or Hunger reports the actor full. Otherwise it logs the meal when the player can see the
 * actor, adds calories, plays the food sound and applies any FoodEffect. Then it removes the item
 * from the inventory or the level, broadcasts OnConsumed and destroys the item.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConsumeAction : Action {
    /*
    This class removes food from the inventory and increases hunger
    for the actor.  It also broadcasts to the rest of the game for
    any other side effects.
    */
    Edible food;

    // Constructor
    public ConsumeAction( Edible food ) {
        this.food = food;
    }

    override public ActionResult OnPerform() {
        Item item = food.GetComponent<Item>();

        Diet diet = actor.GetComponent<Diet>();
        // A missing Diet means no restriction. Both refusals return before calories, effects or
        // the item are touched.
        if ( diet != null && !diet.CanEat( item ) ) {
            EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", diet.explanation } } );
            return Fail();
        }

        // Hunger is used without a null check, so the actor is expected to carry one.
        Hunger hunger = actor.GetComponent<Hunger>();
        if ( !hunger.CanEat() ) {
            EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", "You are too full to eat." } } );
            return Fail();
        }

        if ( actor.visibility.playerVisible ) {
            // Only the player's line appends the food's comment.
            if ( actor.brain.IsPlayer() ) {
                EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", "_subject _verb _object. _comment" },
                                                                                     { "_subject", actor.GetName() },
                                                                                     { "_verb", "snack on|snacks on" },
                                                                                     { "_object", item.itemName },
                                                                                     { "_comment", food.comment }
                } );
            } else {
                EventManager.TriggerEvent( "log", new Dictionary<string, object>() { { "message", "_subject _verb _object." },
                                                                                     { "_subject", actor.GetName() },
                                                                                     { "_verb", "snack on|snacks on" },
                                                                                     { "_object", item.itemName }
                } );
            }
        }

        // Without a Diet the raw nutrition is passed; with one it is scaled, so nutrition 100 with
        // caloryFactor 2 passes 200.
        hunger.ModifyCalories( diet != null ? food.nutrition * diet.caloryFactor : food.nutrition );
        if ( actor.visibility.playerVisible && food.sound != null ) {
            EventManager.TriggerEventOneArg( "play sfx", food.sound );
        }

        FoodEffect foodEffect = food.GetComponent<FoodEffect>();
        if ( foodEffect != null ) {
            foodEffect.AffectActor( actor );
        }

        Inventory inventory = actor.GetComponent<Inventory>();
        // Food eaten from the pack needs an inventory refresh; any other food is taken to be lying
        // in the level and is removed there.
        if ( inventory.Contains( item ) ) {
            inventory.RemoveItem( item );
            EventManager.TriggerEventNoArgs( "inventory update" );
        } else {
            game.level.RemoveItem( item );
        }
        // This broadcast needs to happen regardless of whether the food is inventory or on the ground
        actor.BroadcastMessage( "OnConsumed", item.itemIndex, SendMessageOptions.DontRequireReceiver );
        // Destroyed last, after the broadcast has already passed on its itemIndex.
        GameObject.Destroy( item.gameObject );
        return Succeed();
    }
}
