using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class StaticDrawer : CollapsibleDrawer {

    // Use this for initialization
    public override void Awake () {
        base.Awake();
    }

    protected override void UpdateContents (Dictionary<string, object> dict) {        
        // remove the old items to put new ones
        if (cachedTransform.childCount > 0) {
            // Children are destroyed from the end backwards so the indexes of the remaining
            // children stay valid during the loop.
            for (int i = cachedTransform.childCount - 1; i >= 0; i--) {
                Destroy (cachedTransform.GetChild(i).gameObject);
            }            
            // Destroy only takes effect at the end of the frame, so detaching now keeps the old
            // children out of childCount and layout at once.
            cachedTransform.DetachChildren();
        }
        buttons.Clear();

        List<Thing> things = (List<Thing>)dict["things"];
        bool gridIsEmpty = things.Count == 0;

        // parents are invisible, so for the compatibility with the generic collapsing drawer, we add a child button
        // with an image of the parent, so that we can see something
        if (!gridIsEmpty) {
            // The list is walked backwards, so buttons and sibling order come out reversed from
            // things.
            for (int i = things.Count - 1; i >= 0; i--) {
                Thing thing = things[i];
                
                StackableButton button = Instantiate (this.button, Vector3.zero, Quaternion.identity);
                button.transform.SetParent (cachedTransform, false);
                button.icon.sprite = thing.spriteRenderer.sprite;                
                // These buttons only show items; they cannot be transferred or flicked, and
                // clicking only uses the item.
                button.transfer.transferable = false; // can't transfer parents
                // remove Flick component so that it can't be flicked
                Destroy (button.GetComponent<Flick>());
                // if it's usable, add a listener to it
                Usable usable = thing.GetComponent<Usable>();
                if (usable != null) {
                    // The lambda captures the usable from this iteration, so each button uses its
                    // own item.
                    button.GetComponent<Button>().onClick.AddListener(() => usable.Use());
                }
                buttons.Add(button);
            }
        }
        // The collapser is refreshed after the rebuild so it measures the new buttons, including
        // when the list is empty.
        collapser.Refresh();
    }
}
