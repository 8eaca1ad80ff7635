/*
 * Switches the help panel between its table of contents and a single topic. The back button keeps
 * one listener, which is swapped each time: while a topic shows, it returns to the contents; from
 * the contents, it toggles the InvisibleHat fetched in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Help : MonoBehaviour {
    public GameObject tableOfContents;
    public Button backButton;
    public RectTransform content;
    public GameObject scrollbar;

    public GameObject activeTopic;

    private InvisibleHat invisibleHat;

	void Start() {
        invisibleHat = GetComponent<InvisibleHat>();
        backButton.onClick.AddListener(HideHelp);
	}

    public void ShowTopic(GameObject topic) {
        scrollbar.SetActive(true);
        activeTopic = topic;
        tableOfContents.gameObject.SetActive(false);
        activeTopic.SetActive(true);
        // HACK: Remove all delegates.
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(HideTopic);
    }

    public void HideTopic() {
        scrollbar.SetActive(false);
        // Resets the scrolled content so that the next topic opens at the top.
        content.localPosition = Vector2.zero;
        activeTopic.SetActive(false);
        tableOfContents.gameObject.SetActive(true);
        backButton.onClick.RemoveAllListeners();
        backButton.onClick.AddListener(HideHelp);
    }

    void HideHelp() {
        invisibleHat.Toggle();
    }
}
