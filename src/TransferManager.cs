/*
 * Answers item transfer requests on the event bus for the container whose code matches. The reply
 * says whether transfers are allowed and where the next item should go. A separate event blocks or
 * unblocks transfers by flipping a shared flag. Subclasses supply the action that performs the
 * transfer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public abstract class TransferManager : MonoBehaviour {
    public string code;
    public bool transferAvailable;

    private RectTransform rectTransform;
    private Collapser collapser;

    public abstract IAction TransferAction(Item item);
    /// <summary>
    /// Caches the RectTransform and Collapser of this GameObject, so both must be on it. Transfers
    /// start allowed.
    /// </summary>
    private void Awake() {
        this.rectTransform = this.GetComponent<RectTransform>();
        this.collapser = this.GetComponent<Collapser>();

        transferAvailable = true;
    }

    private void OnEnable() {
        EventManager.StartListeningOneArg("item transfer requested", TransferRequestListener);
        EventManager.StartListeningOneArg("item interactions blocked", InteractionsBlockedListener);
    }
    private void OnDisable() {
        EventManager.StopListeningOneArg("item transfer requested", TransferRequestListener);
        EventManager.StopListeningOneArg("item interactions blocked", InteractionsBlockedListener);
    }

    private void TransferRequestListener(object arg) {
        string code = (string)arg;
        // Every enabled manager with the same code replies. A reply is sent even while transfers
        // are blocked, with granted set to false.
        if (code.Equals(this.code)) {
            Dictionary<string, object> argDict = new Dictionary<string, object>();
            argDict.Add("granted", transferAvailable);
            argDict.Add("position", this.collapser.NextItemPosition());
            argDict.Add("container", this.rectTransform.anchoredPosition);
            EventManager.TriggerEvent("item transfer granted", argDict);
        }
    }

    private void InteractionsBlockedListener(object areBlockedObject) {
        bool areBlocked = (bool)areBlockedObject;
        if (areBlocked) {
            transferAvailable = false;
        } else { // allow
            transferAvailable = true;
        }
    }
}
