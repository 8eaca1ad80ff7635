/*
 * Plays the intro sequence and hands the captured yokai to the yokai list. Start reads the saved
 * info and gameManager.capturedYokai to choose one of three paths: skip the intro, go straight to
 * the eyeball sequence, or run the full operation sequence. CaptureYokai stores the captured
 * indices. ChangeInterface later shows them as icons, fades the yokai panel in and flies the icons
 * onto their list slots, then saves and disables itself. ShowEyeballs and ChangeInterface are the
 * public entry points, and each takes a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This will for now define how the intro works. It will probably be awkward.
/// </summary>
public class Intro : MonoBehaviour {
    public RectTransform operationPanel;
    public RectTransform yokaiPanel;

    public IntroOperation initOperation;
    public IntroOperation scanOperation;
    public IntroOperation captureOperation;

    public GameObject iconPanel;
    public GameObject yokaiIcon;
    public YokaiList yokaiList;

    public AnimationCurve placingCurve;

    public EyeballThing eyeballThing;

    GameManager gameManager;
    List<int> startingYokaiIndices;

    void Awake() {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    void Start() {
        // Saved info with no pending capture means the intro has already run, so the intro is
        // switched off.
        if (Persistence.IsYokaiInfoPresent() && gameManager.capturedYokai < 0) {
            gameObject.SetActive(false);
        } else if (gameManager.capturedYokai >= 0) {
            CaptureYokai();
            operationPanel.gameObject.SetActive(false);
            StartCoroutine(eyeballThing.Perform(1.5f));
        } else {
            CaptureYokai();
            initOperation.Commence(1.0f);
        }
    }

    /// <summary>
    /// The captured yokai are unlocked before the yokai list is made, so that the list opens on
    /// one of them; the list stays out of sight until ChangeInterface reveals them.
    /// </summary>
    void CaptureYokai() {
        startingYokaiIndices = gameManager.CapturedYokai();
        yokaiPanel.GetComponent<CanvasGroup>().alpha = 0;
    }

    public void ShowEyeballs(float delay) {
        StartCoroutine(ShowEyeballsCoroutine(delay));
    }

    IEnumerator ShowEyeballsCoroutine(float delay) {
        yield return new WaitForSeconds(delay);
        // The three clears are started together and not awaited, so they run alongside the eyeball
        // sequence.
        StartCoroutine(initOperation.ClearCoroutine());
        StartCoroutine(scanOperation.ClearCoroutine());
        StartCoroutine(captureOperation.ClearCoroutine());
        StartCoroutine(eyeballThing.Perform(1.5f));
    }

    public void ChangeInterface(float delay) {
        EventManager.TriggerEventNoArgs("flash");
        StartCoroutine(ChangeInterfaceCoroutine(delay));
    }

    IEnumerator ChangeInterfaceCoroutine(float delay) {
        yield return new WaitForSeconds(delay);
        CanvasGroup yokaiGroup = yokaiPanel.GetComponent<CanvasGroup>();
        yokaiGroup.alpha = 0;

        RevealCapturedYokai(startingYokaiIndices);

        // Alpha fade in.
        int k = 0;
        while (k <= 50) {
            yokaiGroup.alpha = k / 50.0f;
            yield return new WaitForSeconds(0.01f);
            k++;
        }

        yield return new WaitForSeconds(0.5f);

        // This assumes that the icon panel has more than one child!
        int children = iconPanel.transform.childCount;
        List<Transform> iconTransforms = new List<Transform>();
        // Start and end positions are interleaved: icon j starts at entry 2j and ends at entry
        // 2j+1. The end positions come from yokaiList, so its buttons must already exist at this
        // point.
        List<Vector3> iconVectors = new List<Vector3>();
        for (int j = 0; j < children; j++) {
            Transform iconTransform = iconPanel.transform.GetChild(j);
            iconTransforms.Add(iconTransform);
            iconVectors.Add(iconTransform.position);
            iconVectors.Add(yokaiList.GetIconPosition(startingYokaiIndices[j]));
        }

        Vector3 startScale = new Vector3(1.0f, 1.0f, 1.0f);
        Vector3 endScale = new Vector3(0.75f, 0.75f, 1.0f);
        int step = 0;
        while (step <= 50) {
            // The curve shapes the 0..1 progress, and every icon moves and shrinks from full size
            // to 0.75 by the same t.
            float t = placingCurve.Evaluate(step / 50.0f);
            for (int s = 0; s < iconTransforms.Count; s++) {
                iconTransforms[s].position = Vector3.Lerp(iconVectors[s * 2], iconVectors[s * 2 + 1], t);
                iconTransforms[s].localScale = Vector3.Lerp(startScale, endScale, t);
            }
            yield return new WaitForSeconds(0.01f);
            step++;
        }
        for (int s = 0; s < startingYokaiIndices.Count; s++) {
            int yokaiIndex = startingYokaiIndices[s];
            // The animator is turned off so that the still icon sprite set on the next line stays
            // on screen.
            iconTransforms[s].GetComponent<Animator>().enabled = false;
            iconTransforms[s].GetComponent<Image>().sprite = YokaiIndex.yokai[yokaiIndex].icon;
        }
        
        yield return new WaitForSeconds(0.5f);
        EventManager.TriggerEventNoArgs("reveal yokai box");
        yield return new WaitForSeconds(0.5f);
        iconPanel.SetActive(false);
        YokaiIndex.SaveYokaiInfo();
        // Resetting to -1 sends a later Start down the skip branch once the saved info exists.
        gameManager.capturedYokai = -1;

        gameObject.SetActive(false);
    }

    void RevealCapturedYokai(List<int> startingYokaiIndices) {
        int l = startingYokaiIndices.Count;
        // The row width counts each icon and each gap as 40 units. For example, 3 icons give w =
        // 200; in a 400-wide panel x = 100, which places the icons at 100, 180 and 260.
        int w = (2 * l - 1) * 40;
        int x = (int) ((iconPanel.GetComponent<RectTransform>().rect.width - w) / 2);
        for (int s = 0; s < startingYokaiIndices.Count; s++) {
            YokaiEntry entry = YokaiIndex.yokai[startingYokaiIndices[s]];
            GameObject gObject = Instantiate(yokaiIcon, Vector3.zero, Quaternion.identity);
            gObject.transform.SetParent(iconPanel.transform, false);
            Image image = gObject.GetComponent<Image>();
            image.sprite = entry.icon;
            RectTransform xform = gObject.GetComponent<RectTransform>();
            xform.anchoredPosition = new Vector2(x + s * 80, 0);
            Animator animator = gObject.GetComponent<Animator>();
            // Each icon plays its own yokai's animator until the placing finishes.
            animator.runtimeAnimatorController = entry.controller;
        }
    }
}
