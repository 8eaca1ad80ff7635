using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Draws the level through minimapCamera into a small corner image or a big image, and labels the
/// floor.
/// </summary>
public class Minimap : MonoBehaviour {

    public Camera minimapCamera;
    public RawImage smallMinimapLeft, smallMinimapRight;
    public RawImage bigMinimap;

    // animation curve used for map transition    
    public AnimationCurve minimapEnlarge;
    public AnimationCurve minimapShrink;

    public int minimapTransitionSteps;
    public float minimapTransitionTime;

    public AudioClip sfx;
    public Text levelInfoLabel;

    bool embiggen; // emb... is big in esperanto
    Vector2 smallMapSize, bigMapSize;
    Vector2 smallMapPos, smallMapPosLeft, smallMapPosRight, bigMapPos;
    bool minimapInTransition;  
    RawImage smallMinimap;

    void OnEnable () {
        EventManager.StartListening ("init minimap", InitMinimapListener);
        EventManager.StartListeningNoArgs ("ui change", UiChangeListener);
    }

    void OnDisable () {
        EventManager.StopListening ("init minimap", InitMinimapListener);
        EventManager.StopListeningNoArgs ("ui change", UiChangeListener);
    }

    void UiChangeListener() {
        // DPAD set to 1 puts the small map on the right; any other value puts it on the left. The
        // unused side is hidden.
        if (Persistence.DPAD == Persistence.DPAD_RIGHT) { 
            smallMinimap = smallMinimapRight;
            smallMinimapLeft.gameObject.SetActive(false);
            smallMapPos = smallMapPosRight;
        }
        else {
            smallMinimap = smallMinimapLeft;
            smallMinimapRight.gameObject.SetActive(false);
            smallMapPos = smallMapPosLeft;
        }
        // smallMapSize stays zero until InitMinimapListener runs, so a UI change before any level
        // skips the texture setup.
        if (smallMapSize != Vector2.zero) {
            smallMinimap.texture = new RenderTexture((int)smallMapSize.x, (int)smallMapSize.y, 24);
            smallMinimap.rectTransform.sizeDelta = smallMapSize;
            smallMinimap.rectTransform.anchoredPosition = smallMapPos;            
            if (embiggen) minimapCamera.targetTexture = (RenderTexture)bigMinimap.texture;
            else {
                smallMinimap.gameObject.SetActive(true);
                smallMinimap.uvRect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
                minimapCamera.targetTexture = (RenderTexture)smallMinimap.texture;
            }
        }
    }

    // parameters: width, height, levelIndex
    void InitMinimapListener (Dictionary<string, object> dict) {
        // The incoming width, height and levelIndex are each raised by one; a levelIndex of 0 is
        // shown as "Floor 1".
        int width = (int)dict["width"] + 1;
        int height = (int)dict["height"] + 1;
        int levelIndex = (int)dict["levelIndex"] + 1;
        // calculate the minimap variables
        smallMapSize = new Vector2 (width, height);
        // Integer division: width 40 gives -(104 - 40)/2 = -32, so x is -32 on the right and +32
        // on the left.
        smallMapPosRight = new Vector2(-(104 - width)/2, -65.0f);
        smallMapPosLeft = new Vector2 (-smallMapPosRight.x, smallMapPosRight.y);
        if (Persistence.DPAD == Persistence.DPAD_RIGHT) smallMapPos = smallMapPosRight;
        else smallMapPos = smallMapPosLeft;
        
        // smallMinimap is only assigned in UiChangeListener, so "ui change" has to fire before
        // "init minimap".
        smallMinimap.texture = new RenderTexture (width, height, 24);
        smallMinimap.rectTransform.sizeDelta = smallMapSize;
        smallMinimap.rectTransform.anchoredPosition = smallMapPos;

        // take account of the canvas scaling by hardcoding the scaling modifier of it, since the rect of bigMinimap would
        // be too small if it retrieving the value at runtime (the game object re-scales only at build to mobile)
        float bigMapResMultiplier = 3.0f;
        int bigMapWidth = (int)(width * bigMapResMultiplier);
        int bigMapHeight = (int)(height * bigMapResMultiplier);
        
        bigMapSize = new Vector2 (bigMapWidth, bigMapHeight);
        RectTransform parentRect = transform.parent.parent.GetComponent<RectTransform> ();
        // aligns the minimap at the bottom left corner
        bigMapPos = new Vector2 (-(parentRect.sizeDelta.x - bigMapWidth) / 2.0f, -(parentRect.sizeDelta.y - bigMapHeight) / 2.0f);
        bigMinimap.texture = new RenderTexture (bigMapWidth, bigMapHeight, 24);        
        bigMinimap.rectTransform.sizeDelta = bigMapSize;
        bigMinimap.rectTransform.anchoredPosition = bigMapPos;
        bigMinimap.gameObject.SetActive(false);

        // initialize the minimap camera
        minimapCamera.targetTexture = (RenderTexture) smallMinimap.texture;
        // The orthographic size is half the height so the camera shows exactly height units
        // vertically.
        minimapCamera.orthographicSize = height / 2.0f;
        minimapCamera.transform.position = new Vector3(width / 2.0f - 1.0f, height / 2.0f - 1.0f, minimapCamera.transform.position.z);
        
        levelInfoLabel.text = "Floor " + levelIndex;
        
        // If the big map was open, embiggen is cleared and ToggleMap sets it again, which points
        // the camera at the new big texture.
        if (embiggen) {            
            embiggen = false;
            ToggleMap();
        }
    }

    // toggle the small/big minimap
    // the big minimap is displayed one over the other
    public void ToggleMap () {
        embiggen = !embiggen;
        if (embiggen) {
            smallMinimap.gameObject.SetActive(false);
            bigMinimap.gameObject.SetActive(true);
            minimapCamera.targetTexture = (RenderTexture) bigMinimap.texture;
        } else {
            smallMinimap.gameObject.SetActive(true);
            bigMinimap.gameObject.SetActive(false);
            minimapCamera.targetTexture = (RenderTexture) smallMinimap.texture;
        }
    }

    // toggle the small/big minimap
    // the big minimap is displayed with a animation
    public void ToggleMapAnimated () {
        // The flag is cleared by whichever of the two coroutines finishes first, so the guard can
        // open before the other one ends.
        if (minimapInTransition) return; // still exploring the minimaps, so you can't touch them again
        minimapInTransition = true; // tell the program that the minimaps are being animated
        embiggen = !embiggen;
        if (embiggen) {
            bigMinimap.gameObject.SetActive(true);
            // enlarge big minimap from 0 to its max height
            StartCoroutine (TransitionMap (bigMinimap, 0.0f, bigMapSize.y, bigMapSize.y, minimapEnlarge));
            // shrink small minimap
            StartCoroutine (TransitionMap (smallMinimap, smallMapSize.y, 0.0f, smallMapSize.y, minimapShrink));
            minimapCamera.targetTexture = (RenderTexture) bigMinimap.texture;
        } else {
            smallMinimap.gameObject.SetActive(true);
            // enlarge small minimap from 0 to its max height
            StartCoroutine (TransitionMap (smallMinimap, 0.0f, smallMapSize.y, smallMapSize.y, minimapEnlarge));
            // shrink big minimap
            StartCoroutine (TransitionMap (bigMinimap, bigMapSize.y, 0.0f, bigMapSize.y, minimapShrink));
            minimapCamera.targetTexture = (RenderTexture) smallMinimap.texture;
        }
        // tell the audiomanager to play the animation sound
        EventManager.TriggerEventOneArg ("play sfx", sfx);
    }

    IEnumerator TransitionMap (RawImage rawImage, float startHeight, float endHeight, float fullHeight, AnimationCurve curve) {
        Vector2 oldSize = new Vector2(rawImage.rectTransform.sizeDelta.x, startHeight);
        Vector2 newSize = new Vector2(rawImage.rectTransform.sizeDelta.x, endHeight);
        // stepTime divides by minimapTransitionSteps; zero steps gives an infinite step time and a
        // loop that never runs.
        float stepTime = minimapTransitionTime/minimapTransitionSteps;
        float progress;
        int step = 1;
        while (step <= minimapTransitionSteps) {
            // The first step is at step/steps and not zero, so the first frame is already part of
            // the way through the curve.
            progress = curve.Evaluate((float)step / (float)minimapTransitionSteps);
            Vector2 currentSize = Vector2.Lerp(oldSize, newSize, progress);
            rawImage.rectTransform.sizeDelta = currentSize;
            // Trimming the UV height along with the rect crops the render from the top instead of
            // squashing it; 30 of 120 gives uv y 0.75, height 0.25.
            float uvHeight = currentSize.y / fullHeight;
            Rect uvRect = rawImage.uvRect;
            rawImage.uvRect = new Rect(uvRect.x, 1-uvHeight, uvRect.width, uvHeight);
            yield return new WaitForSeconds(stepTime);
            ++step;
        }
        minimapInTransition = false;
        // if the minimap is shrinked down to 0, disable it
        if (endHeight == 0) rawImage.gameObject.SetActive(false);
    }
}
