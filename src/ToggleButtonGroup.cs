/*
 * Keeps at most one registered ToggleButton on by switching the previous one off when another
 * registers. Re-registering the same button changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButtonGroup : MonoBehaviour {
    private ToggleButton activeButton;
    public void SetToggledButton(ToggleButton button) {
        if (this.activeButton != null && this.activeButton != button) {
            this.activeButton.SetToggled(false);
        }
        this.activeButton = button;
    }
}
