using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


    public class TurnExecutor : MonoBehaviour
    {
        public string[] visibleListeners;
        private ITurnListener[] listeners;

        private void Awake()
        {
            ScanComponentsImmediately();
        }

        /// <summary>
        /// Defers the rescan to the end of the frame so components added this frame are found.
        /// </summary>
        public void ScanComponents()
        {
            StartCoroutine(ScanNextFrame());
        }

        public void ScanComponentsImmediately()
        {
            IEnumerable<ITurnListener> listeners = new List<ITurnListener>(GetComponentsInChildren<ITurnListener>());
            // OrderBy is stable, so listeners with equal priority keep their component order.
            this.listeners = listeners.OrderBy(listener => listener.Priority).ToArray();
        }

        private IEnumerator ScanNextFrame()
        {
            yield return new WaitForEndOfFrame();

            ScanComponentsImmediately();
        }

    public void ExecuteTurn(Actor actor)
    {
        // Stops at the first listener after which the actor is dead; later listeners skip that
        // turn. A listener that throws is reported, and the others still take their turn.
        foreach (ITurnListener listener in listeners) {
            if (listener != null)
            {
                try
                {
                    listener.TurnAction();
                }
                catch (System.Exception e)
                {
                    Debug.LogError("turn of " + actor.name + " failed in " + listener + ": " + e);
                }
                if (actor.status.isDead) // if the brain is dead, don't execute further
                                         // necessary b/c otherwise a dead body can regen and insta-revive, creating problems for revive animation
                    break;
            }
        }
    }



    public interface ITurnListener
        {
            void TurnAction();

            int Priority { get; }
        }
    }
