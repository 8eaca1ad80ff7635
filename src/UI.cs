/*
 * Drives the in-game HUD. It fades the canvas in and out, turns button presses into game actions,
 * and moves drawers and panels to the side chosen by the stored d-pad setting. Actions come from
 * local input in Update or from the 'new action' event. Both land in nextAction, which Update
 * sends as 'step game' and then clears. UiChangeListener chooses the active drawers, so it must
 * run before Get or Drop input is handled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UI : MonoBehaviour {
    public GameObject menu;

    public CollapsibleDrawer inventoryDrawerLeft;
    public CollapsibleDrawer inventoryDrawerRight;
    public CollapsibleDrawer interactionDrawerLeft;
    public CollapsibleDrawer interactionDrawerRight;
    public Cancelling stationaryDrawerLeft;
    public Cancelling stationaryDrawerRight;
    public Cancelling movingAroundDrawerLeft;
    public Cancelling movingAroundDrawerRight;

    public float fadeInTime;
    public int fadeInSteps;

    public GameObject actionsPanelLeft;
    public GameObject actionsPanelRight;

    public Targeting targetingDrawerLeft;
    public Targeting targetingDrawerRight;

    /// <summary>
    /// These hold the active side's drawers and are set only in UiChangeListener, from the left or
    /// right fields.
    /// </summary>
    private CollapsibleDrawer inventoryDrawer;
    private CollapsibleDrawer interactionDrawer;
    private Cancelling stationaryDrawer;
    private Targeting targetingDrawer;
    private Cancelling movingAroundDrawer;

    /// <summary>
    /// The pending action for this frame. An action set by the event is replaced if Update handles
    /// a button in the same frame.
    /// </summary>
    IAction nextAction;
    [HideInInspector]
    public float timePile;
    [HideInInspector]
    public GameResult result;

    /// <summary>
    /// True once the button has been released, so holding Get or Drop fires only once per press.
    /// </summary>
    bool pickUpButtonUp;
    bool dropButtonUp;
    CanvasGroup canvasGroup;

    public InvisibleTopHat infoPanelLeft;
    public InvisibleTopHat infoPanelRight;

    public Button saveAndExitButton;
    public Button quitButton;
    public Button finishTutorialButton;

    /// <summary>
    /// The canvas starts fully transparent. Both buttons start as released so that the first press
    /// counts.
    /// </summary>
    private void Awake() {
        this.result = new GameResult();
        this.dropButtonUp = this.pickUpButtonUp = true;
        this.canvasGroup = this.GetComponent<CanvasGroup>();
        this.canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Rebuilds the side-dependent drawers as well as starting the fade in.
    /// </summary>
    private void Reveal() {
        this.StartCoroutine(this.FadeIn());
        this.UiChangeListener();
    }
    private void Conceal() {
        this.StartCoroutine(this.FadeOut());
    }
    private void TutorialMenu() {
        this.saveAndExitButton.gameObject.SetActive(false);
        this.quitButton.gameObject.SetActive(false);
        this.finishTutorialButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Raises alpha in fadeInSteps equal steps. fadeInTime 1 with fadeInSteps 4 gives 0.25, 0.5,
    /// 0.75 and 1, a quarter second apart. Input is enabled only after the last step.
    /// </summary>
    IEnumerator FadeIn() {
        var timeStep = fadeInTime / fadeInSteps;
        for (var step = 1; step <= fadeInSteps; ++step) {
            this.canvasGroup.alpha = (float)step / fadeInSteps;
            yield return new WaitForSeconds(timeStep);
        }
        this.canvasGroup.interactable = true;
        this.canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Input is cut before the fade starts, so nothing can be pressed while the UI disappears.
    /// </summary>
    IEnumerator FadeOut() {
        this.canvasGroup.interactable = false;
        this.canvasGroup.blocksRaycasts = false;

        var timeStep = fadeInTime / fadeInSteps;
        for (var step = 1; step <= fadeInSteps; ++step) {
            this.canvasGroup.alpha = 1f - (float)step / fadeInSteps;
            yield return new WaitForSeconds(timeStep);
        }
    }

    /// <summary>
    /// Action strings that match no case are ignored.
    /// </summary>
    public void HandleInput(string action) {
        switch (action) {
            case "showMenu": {
                    // Save and exit is disabled while the result is flagged to resume.
                    this.saveAndExitButton.interactable = !this.result.shouldResume;
                    break;
                }
            case "showPowers": {
                    EventManager.TriggerEventNoArgs("show powers");
                    break;
                }
            case "save&quit": {
                    EventManager.TriggerEventNoArgs("save & quit");
                    break;
                }
            case "finishTutorial": {
                    LoadingScreen.LoadLevel("CharacterCreation", false);
                    break;
                }
            // Closes the menu and announces a give-up ending through 'last comment', with empty
            // level and game over values.
            case "give up": {
                    this.menu.SetActive(false);
                    Dictionary<string, object> arg = new Dictionary<string, object>();
                    arg.Add("comment", "gave up");
                    arg.Add("level", string.Empty);
                    arg.Add("game over", string.Empty);
                    EventManager.TriggerEvent("last comment", arg);
                    break;
                }
        }
    }

    private void Update() {
        // Re-arms the one-shot Get and Drop handling once each button is let go.
        if (Input.GetButtonUp("Get"))
            this.pickUpButtonUp = true;
        if (Input.GetButtonUp("Drop"))
            this.dropButtonUp = true;

        // Checks run in priority order, and at most one fires per frame: Descend, Ascend, Get,
        // then Drop. Descend and Ascend are not one-shot, so holding either queues a
        // TransferAction every frame.
        if (Input.GetButton("Descend")) {
            this.nextAction = new TransferAction(1);
        } else if (Input.GetButton("Ascend")) {
            this.nextAction = new TransferAction(-1);

        } else if (this.pickUpButtonUp && Input.GetButton("Get")) { // active pick up button
            // If the interaction drawer starts a transfer, input is blocked and no pick-up is
            // queued. Otherwise a plain pick-up is queued.
            if (this.interactionDrawer.TransferIfPossible()) {
                EventManager.TriggerEventNoArgs("block input");
            } else {
                this.nextAction = new PickUpAction(null);
            }
            this.pickUpButtonUp = false;

        } else if (this.dropButtonUp && Input.GetButton("Drop")) { // active drop button
            // Drop follows the same pattern, through the inventory drawer.
            if (this.inventoryDrawer.TransferIfPossible()) {
                EventManager.TriggerEventNoArgs("block input");
            } else {
                this.nextAction = new DropAction(null);
            }
            this.dropButtonUp = false;
        }

        // Sends whichever action is pending, from input or from the event, then clears it.
        if (this.nextAction != null) { // if we got an action
            EventManager.TriggerEventOneArg("step game", this.nextAction);
            this.nextAction = null;
        }
    }

    private void OnEnable() {
        EventManager.StartListeningOneArg("new action", ActionListener);
        EventManager.StartListeningNoArgs("ui change", UiChangeListener);
        EventManager.StartListeningNoArgs("ui reveal", Reveal);
        EventManager.StartListeningNoArgs("ui conceal", Conceal);
        EventManager.StartListeningNoArgs("tutorial menu", TutorialMenu);
    }
    private void OnDisable() {
        EventManager.StopListeningOneArg("new action", ActionListener);
        EventManager.StopListeningNoArgs("ui change", UiChangeListener);
        EventManager.StopListeningNoArgs("ui reveal", Reveal);
        EventManager.StopListeningNoArgs("ui conceal", Conceal);
        EventManager.StopListeningNoArgs("tutorial menu", TutorialMenu);
    }

    /// <summary>
    /// A null argument is ignored, so it never clears a pending action.
    /// </summary>
    private void ActionListener(object action) {
        if (action != null)
            this.nextAction = (IAction)action;
    }

    /// <summary>
    /// Moves the UI to one side. With the d-pad on the right, the drawers and actions panel go on
    /// the left, and the reverse when it is not. The other side's drawers are closed and hidden.
    /// The method remembers whether the stationary and moving-around drawers were open there and
    /// reopens them on the new side after the content updates.
    /// </summary>
    private void UiChangeListener() {
        bool stationary = false;
        bool movingAround = false;

        if (Persistence.DPAD == Persistence.DPAD_RIGHT) {
            inventoryDrawer = inventoryDrawerLeft;
            interactionDrawer = interactionDrawerLeft;
            targetingDrawer = targetingDrawerLeft;

            // An open targeting drawer is closed with ConfirmTarget(false) before it is hidden.
            if (targetingDrawerRight.isActive) targetingDrawerRight.ConfirmTarget(false);
            targetingDrawerRight.gameObject.SetActive(false);

            // isActive is read before the reset and the hiding, because this state carries over to
            // the left drawer.
            stationary = stationaryDrawerRight.isActive;
            if (stationary) stationaryDrawerRight.ResetUi();
            stationaryDrawerRight.gameObject.SetActive(false);
            stationaryDrawer = stationaryDrawerLeft;

            movingAround = movingAroundDrawerRight.isActive;
            if (movingAround) movingAroundDrawerRight.ResetUi();
            movingAroundDrawerRight.gameObject.SetActive(false);
            movingAroundDrawer = movingAroundDrawerLeft;

            // PutOn(true) is called on the info panel of the side the drawers are leaving.
            infoPanelRight.PutOn(true);
            actionsPanelLeft.SetActive(true);
            actionsPanelRight.SetActive(false);

        } else {
            inventoryDrawer = inventoryDrawerRight;
            interactionDrawer = interactionDrawerRight;
            targetingDrawer = targetingDrawerRight;

            if (targetingDrawerLeft.isActive) targetingDrawerLeft.ConfirmTarget(false);
            targetingDrawerLeft.gameObject.SetActive(false);

            stationary = stationaryDrawerLeft.isActive;
            if (stationary) stationaryDrawerLeft.ResetUi();
            stationaryDrawerLeft.gameObject.SetActive(false);
            stationaryDrawer = stationaryDrawerRight;

            movingAround = movingAroundDrawerLeft.isActive;
            if (movingAround) movingAroundDrawerLeft.ResetUi();
            movingAroundDrawerLeft.gameObject.SetActive(false);
            movingAroundDrawer = movingAroundDrawerRight;

            infoPanelLeft.PutOn(true);
            actionsPanelLeft.SetActive(false);
            actionsPanelRight.SetActive(true);
        }

        stationaryDrawer.gameObject.SetActive(true);
        targetingDrawer.gameObject.SetActive(true);
        movingAroundDrawer.gameObject.SetActive(true);

        // Broadcasts refreshes so the newly active drawers fill their content. The reopened
        // drawers' Listener runs only after these.
        EventManager.TriggerEventOneArg("ability upgrade", -1);
        EventManager.TriggerEventNoArgs("inventory update");
        EventManager.TriggerEventNoArgs("interactions update");
        if (stationary) stationaryDrawer.Listener();
        if (movingAround) movingAroundDrawer.Listener();
    }
}
