/*
 * A button in a one-of-many group that turns itself on when pressed and has the group switch the
 * previous one off. Its on state is mirrored in Button.interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour, IPointerDownHandler {
    public bool isOn;
    public ToggleButtonGroup toggleGroup;
    public UnityEvent onToggled;
    public Button button;

    private void Awake() {
        if (!isOn) this.button.interactable = false;
    }
    /// <summary>
    /// Registers with the group, unlike SetToggled, which the group calls to switch this button
    /// off.
    /// </summary>
    public void SetUpToggled() {
        this.isOn = true;
        this.button.interactable = isOn;
        this.toggleGroup.SetToggledButton(this);
    }
    public void SetToggled(bool on) {
        this.isOn = on;
        this.button.interactable = isOn;
    }
    /// <summary>
    /// Presses on a button that is already on are ignored.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData) {
        if (!isOn) {
            this.isOn = true;
            this.button.interactable = isOn;
            this.toggleGroup.SetToggledButton(this);
            this.onToggled.Invoke();
            this.SendMessage("InvokeStaticFeedback"); // feedback this <=> interaction
        }
    }
}
