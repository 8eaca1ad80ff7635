using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays the background music and every "play sfx" clip. Volumes are in decibels, -80 (silent) to
/// 0, as the Options sliders set them and the player prefs keep them. Persistent: it hears "play
/// sfx" on the event manager of each scene it enters.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public static SoundManager instance;

	public AudioSource bgmSource;
	public AudioSource sfxSource;

	private float bgmVolume;
	private float sfxVolume;

	public float BgmVolume {
		get { return bgmVolume; }
		set {
			bgmVolume = value;
			bgmSource.volume = DecibelsToVolume(value);
		}
	}

	public float SfxVolume {
		get { return sfxVolume; }
		set {
			sfxVolume = value;
			sfxSource.volume = DecibelsToVolume(value);
		}
	}

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		Persistence.LoadSoundSettings();
		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	void OnDestroy() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
		EventManager.StartListeningOneArg("play sfx", PlaySfx);
	}

	private void PlaySfx(object clip) {
		if (clip != null) {
			sfxSource.PlayOneShot((AudioClip)clip);
		}
	}

	/// <summary>
	/// The clip already playing goes on without restarting.
	/// </summary>
	public void PlayBgm(AudioClip clip) {
		if (bgmSource.clip == clip && bgmSource.isPlaying) {
			return;
		}
		bgmSource.clip = clip;
		bgmSource.loop = true;
		bgmSource.Play();
	}

	public void StopBgm() {
		bgmSource.Stop();
	}

	public void StartBgm() {
		if (!bgmSource.isPlaying) {
			bgmSource.Play();
		}
	}

	private static float DecibelsToVolume(float decibels) {
		return decibels <= -80f ? 0f : Mathf.Pow(10f, decibels / 20f);
	}
}
