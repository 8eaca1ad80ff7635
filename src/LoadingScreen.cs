using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loading screen that allows the designer track the loading process of a scene. 
/// </summary>
public class LoadingScreen : MonoBehaviour {
    // Scene constants.
    public const string TITLE = "TitleMenu";
    public const string INTRO = "Intro";
    public const string GAME = "InGameScene";
    public const string CHARACTER_SELECT = "CharacterCreation";
    public const string MORTUARY = "Mortuary";

    // Constant for this scene.
    const string LOADING = "Loading";

    public Slider loadingBar;
    public Color finishedLoadingColor;
    public Text hint;

    [Multiline]
    public string[] loadingHints;

    /// <summary>
    /// Static, so it survives the switch into the loading scene, which reads it in Start.
    /// </summary>
    static string nextScene;

    AsyncOperation async = null;
    float time;
    float timePile;

    public static void LoadLevel(string level) {
        LoadLevel(level, true);
    }

    public static void LoadLevel(string level, bool loadingScreen) {
        if (loadingScreen) {
            // Must be set before the loading scene starts, because its Start reads it.
            nextScene = level;
            SceneManager.LoadSceneAsync(LOADING, LoadSceneMode.Single);
        } else {
            SceneManager.LoadSceneAsync(level, LoadSceneMode.Single);
        }
    }


    // Additive is used for demonstration purposes. It allows to experience a new scene temporally without loading the scene as the main scene.
    public static void LoadLevelAdditive(string level) {
        SceneManager.LoadSceneAsync(level, LoadSceneMode.Additive);
    }


    void Start() {
        time = 1f;
        timePile = 0;
        loadingBar.value = 0;

        // Throws if loadingHints is empty.
        hint.text = loadingHints[Random.Range(0, loadingHints.Length)];

        // The next scene variable should be always set. This is just a hack for the editor.
        if (nextScene != null) {
            StartCoroutine(LoadNextLevelAsync());
        } else {
            StartCoroutine(EditorDemo());
        }
    }

    IEnumerator LoadNextLevelAsync() {
        async = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Single);
        // Activation is held back so the bar and the hint colour can finish before the scene
        // switches.
        async.allowSceneActivation = false;

        // The bar measures a fixed one-second timer, not async.progress.
        while(timePile <= time) {
            timePile += Time.deltaTime;
            // Clamped because the last frame can push timePile past time.
            loadingBar.value = Mathf.Min(timePile / time, 1);
            yield return new WaitForEndOfFrame();
        }

        hint.color = finishedLoadingColor;

        // 1 Second delay for letting the user know that the loading is finished on the UI.
        yield return new WaitForSeconds(1f);

        async.allowSceneActivation = true;
    }

    IEnumerator EditorDemo() {
        while(timePile <= time) {
            timePile += Time.deltaTime;
            loadingBar.value = Mathf.Min(timePile / time, 1);
            yield return new WaitForEndOfFrame();
        }

        hint.color = finishedLoadingColor;
    }
}
