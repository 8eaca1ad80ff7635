/*
 * Builds a grid of buttons for the playable yokai in YokaiIndex, with a detail pane for the
 * selected one. The "make list" event rebuilds the grid and picks a starting yokai. Clicks call
 * ShowInfo, which recolours the buttons, fills in the name, species and description, and builds
 * ability buttons; their hover text is put back when the pointer leaves the ability list.
 * buttonIndices maps every yokai index, playable or not, to a button slot, and GetIconPosition
 * reads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// Show all yokai both captured and possibly not.
/// </summary>
public class YokaiList : MonoBehaviour {
    public GameObject listItem;

    public Text yokaiName;
    public Text yokaiSpecies;
    public Text description;

    public Transform abilityList;
    public GameObject abilityButton;

    public int entriesPerRaw;
    public int margin;

    public Color inactiveColour;
    public Color activeColour;
    public Material lockedMaterial;
    public Color lockedColor;

    public Button powersButton;
    public Button renameButton;
    public Button selectButton;

    public string lockedText;

    /// <summary>
    /// These lists hold one entry per playable yokai, in list order, so they are reached through
    /// buttonIndices rather than by yokai index.
    /// </summary>
    List<Image> buttonImages;
    List<Animator> buttonAnimators;
    List<int> buttonIndices; // index in yokai list -> index in the unity list
    /// <summary>
    /// Holds the yokai shown in the detail pane, or -1; ShowInfo ignores a request for the index
    /// already shown.
    /// </summary>
    int currentYokaiIndex;

    void OnEnable() {
        EventManager.StartListeningNoArgs("make list", MakeList);
        EventManager.StartListeningNoArgs("update yokai info", UpdateInfo);
    }

    void OnDisable() {
        EventManager.StopListeningNoArgs("make list", MakeList);
        EventManager.StopListeningNoArgs("update yokai info", UpdateInfo);
    }

    void MakeList() {
        // Clear existing children.
        for (int n = transform.childCount - 1; n >= 0; n--) {
            Destroy(transform.GetChild(n).gameObject);
        }
        // Destroy takes effect only at the end of the frame, so the children are detached now to
        // leave the new items as the only children.
        transform.DetachChildren();

        int yokaiCount = YokaiIndex.yokai.Length;

        buttonImages = new List<Image>();
        buttonAnimators = new List<Animator>();
        buttonIndices = new List<int>();

        // The first choice is a playable, unlocked yokai that was played before; if there is none,
        // the second loop picks the first playable, unlocked one.
        int currentYokai = -1; 
        for (int index = 0; index < yokaiCount; index++) {
            YokaiEntry entry = YokaiIndex.yokai[index];
            if (entry.playedPreviously && entry.playable && entry.state == YokaiEntry.State.Unlocked) {
                currentYokai = index;
                break;
            }
        }

        int unityIndex = 0;
        for (int yokaiIndex = 0; yokaiIndex < yokaiCount; yokaiIndex++) {
            YokaiEntry entry = YokaiIndex.yokai[yokaiIndex];
            // The index is added before the playable check, so a non-playable yokai maps to the
            // next button's slot. For example, playable, non-playable, playable gives
            // buttonIndices 0, 1, 1 over two buttons.
            buttonIndices.Add(unityIndex);
            if (!entry.playable) {
                continue;
            }
            GameObject gObject = Instantiate(listItem, Vector3.zero, Quaternion.identity);
            gObject.transform.SetParent(transform, false);
            Image image = gObject.GetComponent<Image>();
            image.sprite = entry.icon;
            buttonImages.Add(image);
            int i = yokaiIndex;
            gObject.GetComponent<Button>().onClick.AddListener(() => { ShowInfo(i); });
            RectTransform xform = gObject.GetComponent<RectTransform>();
            // Grid cells sit 40 plus margin apart, with rows growing downward. For example, 5 per
            // row, a margin of 8 and slot 7 give column 2, row 1, at (96, -48).
            int x = unityIndex % entriesPerRaw;
            int y = unityIndex / entriesPerRaw;
            xform.anchoredPosition = new Vector2(x * (40 + margin), y * -(40 + margin));
            Animator animator = gObject.GetComponent<Animator>();

            animator.runtimeAnimatorController = entry.controller;
            buttonAnimators.Add(animator);
            
            // Locked yokai stay still and are drawn with the locked material and colour.
            if (entry.state == YokaiEntry.State.Locked) {
                animator.enabled = false;
                image.material = lockedMaterial;
                image.color = lockedColor;
            } else if (currentYokai < 0 && entry.state == YokaiEntry.State.Unlocked) {
                currentYokai = yokaiIndex;
            }
            unityIndex++;
        }

        // Clearing the current index forces ShowInfo to redraw. If no yokai qualified,
        // currentYokai is also -1, so ShowInfo returns at once and fires no event.
        currentYokaiIndex = -1;
        ShowInfo(currentYokai);

        EventTrigger events = abilityList.GetComponent<EventTrigger>();
        EventTrigger.Entry abilityEntry = new EventTrigger.Entry();
        abilityEntry.eventID = EventTriggerType.PointerExit;
        abilityEntry.callback.AddListener((eventData) => { RestoreYokaiInfo(); });
        // The entry of an earlier rebuild is replaced, so the restore runs once per exit.
        events.triggers.RemoveAll(e => e.eventID == EventTriggerType.PointerExit);
        events.triggers.Add(abilityEntry);
    }

    void UpdateInfo() {
        int yokaiIndex = currentYokaiIndex;
        // The index is cleared first so that the equality guard in ShowInfo does not skip
        // redrawing the same yokai.
        currentYokaiIndex = -1;
        ShowInfo(yokaiIndex);
    }

    void ShowInfo(int yokaiIndex) {
        if (yokaiIndex == currentYokaiIndex) {
            return;
        } else {
            currentYokaiIndex = yokaiIndex;
        }

        EventManager.TriggerEvent("yokai info", new Dictionary<string,object> { { "index", yokaiIndex } });

        // The loop runs over buttonIndices, which has one entry per yokai, so index is the yokai
        // index and i is its button slot.
        for (int index = 0; index < buttonIndices.Count; index++) {
            YokaiEntry entry = YokaiIndex.yokai[index];
            if (!entry.playable) {
                continue;
            }
            int i = buttonIndices[index];
            if (index == yokaiIndex) {
                if (entry.state == YokaiEntry.State.Unlocked) {
                    buttonAnimators[i].enabled = true;
                    buttonImages[i].color = activeColour;
                    // The species appears in brackets only when the given name differs from the
                    // species name.
                    if (entry.givenName == entry.yokaiName) {
                        yokaiSpecies.text = string.Empty;
                    } else {
                        yokaiSpecies.text = "(" + entry.yokaiName + ")";
                    }
                    yokaiName.text = entry.givenName;
                    description.text = entry.description;
                    ShowAbilities(entry.prefab.GetComponent<ActionPool>().actions);
                    powersButton.interactable = true;
                    renameButton.interactable = true;
                    selectButton.interactable = true;
                } else if (entry.state == YokaiEntry.State.Locked) {
                    buttonAnimators[i].enabled = true;
                    yokaiName.text = lockedText;
                    yokaiSpecies.text = string.Empty;
                    description.text = lockedText;
                    ShowAbilities(new AnimatedAction[0]);
                    powersButton.interactable = false;
                    renameButton.interactable = false;
                    selectButton.interactable = false;
                } else {
                    powersButton.interactable = true;
                    renameButton.interactable = false;
                    selectButton.interactable = false;
                }
            } else {
                buttonAnimators[i].enabled = false;
                if (entry.state == YokaiEntry.State.Unlocked) {
                    // Unselected unlocked buttons get the inactive colour and their icon sprite
                    // back, while locked ones keep their locked look.
                    buttonImages[i].color = inactiveColour;
                    buttonImages[i].sprite = entry.icon;
                }
            }
        }
    }

    void ShowAbilities(AnimatedAction[] actions) {
        // Clear existing children.
        for (int n = abilityList.childCount - 1; n >= 0; n--) {
            Destroy(abilityList.GetChild(n).gameObject);
        }
        abilityList.DetachChildren();

        // The loop starts at 1, so the action at index 0 gets no button. Each action is copied
        // into a hidden child so that its sprite and Ability component can be read.
        for (int k = 1; k < actions.Length; k++) {
            AnimatedAction actionCopy = Instantiate(actions[k], Vector3.zero, Quaternion.identity);
            actionCopy.gameObject.SetActive(false);
            actionCopy.transform.SetParent(abilityList, false);

            GameObject gObject = Instantiate(abilityButton, Vector3.zero, Quaternion.identity);
            gObject.transform.SetParent(abilityList, false);
            Image image = gObject.GetComponent<Image>();
            image.sprite = actionCopy.GetComponent<SpriteRenderer>().sprite;
            Ability ability = actionCopy.GetComponent<Ability>();
            EventTrigger events = gObject.GetComponent<EventTrigger>();
            EventTrigger.Entry abilityEntry = new EventTrigger.Entry();
            abilityEntry.eventID = EventTriggerType.PointerEnter;
            // Hovering a button overwrites the name and description; the PointerExit entry added
            // in MakeList puts the yokai's text back.
            abilityEntry.callback.AddListener((eventData) => { ShowAbilityInfo(ability.abilityName, ability.description); });
            events.triggers.Add(abilityEntry);
        }
    }

    void ShowAbilityInfo(string abilityName, string abilityDescription) {
        yokaiName.text = abilityName;
        description.text = abilityDescription;
    }

    void RestoreYokaiInfo() {
        // Uses currentYokaiIndex, so it restores whichever yokai ShowInfo showed last.
        YokaiEntry entry = YokaiIndex.yokai[currentYokaiIndex];
        yokaiName.text = entry.givenName;
        description.text = entry.description;
    }

    public Vector3 GetIconPosition(int yokaiIndex) {
        // Returns the world position of the yokai's button, looked up through buttonIndices; Intro
        // uses it as the target for the icon flight.
        return buttonImages[buttonIndices[yokaiIndex]].transform.position;
    }
}
