/*
 * Drives the options panel. The volume sliders write straight to SoundManager, the d-pad toggle
 * stores its index in Persistence, SaveChanges persists the settings and fires the "ui change"
 * event, and ResetData wipes the saved game, yokai info and stats. Awake removes the reset button
 * inside the game scene and looks up the current Android activity and the Java class that SendMail
 * calls.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Options : MonoBehaviour
{
    #region Fields

    public Slider bgmSlider;
    public Slider sfxSlider;
    public Button resetButton;
    public ToggleButton dpadLeft;
    public ToggleButton dpadRight;

    public string appId;

    public GameObject sendMailGroup;

    AndroidJavaObject currentActivity;
    AndroidJavaObject sendMailClass;

    #endregion Fields

    #region Methods

    void Awake()
    {
        if (SceneManager.GetActiveScene().name == "InGameScene") Destroy(resetButton.gameObject);

        // Setup for mailer
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        currentActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        sendMailClass = new AndroidJavaClass("jp.priritec.sendmail.SendMail"); // this is a static class
    }

    void Start()
    {
        if (Persistence.DPAD == Persistence.DPAD_LEFT)
        {
            dpadLeft.SetUpToggled();
        }
        else
        {
            dpadRight.SetUpToggled();
        }
    }

    public void Init()
    {
        bgmSlider.value = VolumeToSlider(SoundManager.instance.BgmVolume);
        sfxSlider.value = VolumeToSlider(SoundManager.instance.SfxVolume);
    }

    public void SaveChanges()
    {
        Persistence.SaveSettings();
        EventManager.TriggerEventNoArgs("ui change");
    }

    public void ResetData()
    {
        Persistence.DeleteCurrentGame();
        Persistence.DeleteYokaiInfo();
        YokaiIndex.ResetYokaiInfo();
        Persistence.DeleteStats();
    }

    public void BgmSliderChanged(float value)
    {
        SoundManager.instance.BgmVolume = SliderToVolume(value);
    }

    public void SfxSliderChanged(float value)
    {
        SoundManager.instance.SfxVolume = SliderToVolume(value);
    }

    public void DpadChanged(int index)
    {
        Persistence.DPAD = index;
    }

    public void SendMail()
    {
        // Calls the Java class's static otoiawase method with the activity, appId and an empty
        // string.
        sendMailClass.CallStatic("otoiawase", new object[] { currentActivity, appId, string.Empty });
    }

    #endregion Methods

    #region Utilities

    /// <summary>
    /// A slider value of 0 mutes at -80; above zero the value maps linearly, e.g. 10 gives 0 and 5
    /// gives -20.
    /// </summary>
    float SliderToVolume(float value)
    {
        float result = -80.0f;
        if (value > 0)
        {
            result = value * 4 - 40;
        }
        return result;
    }

    /// <summary>
    /// Inverse of SliderToVolume: volumes at or below -40 map to 0, so -80 comes back as 0, and a
    /// volume of 0 gives 10.
    /// </summary>
    float VolumeToSlider(float value)
    {
        float result = 0f;
        if (value > -40)
        {
            result = 10 + value / 4;
        }
        return result;
    }

    #endregion Utilities
}
