using UnityEngine;

/// <summary>
/// Watches the screen size and tells subscribers when it changes. One persistent instance.
/// </summary>
public class DeviceChange : MonoBehaviour
{
	public static DeviceChange instance;
	public static event System.Action<Vector2> OnResolutionChange;

	private Vector2 resolution;

	void Awake() {
		if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		resolution = new Vector2(Screen.width, Screen.height);
	}

	void Update() {
		Vector2 current = new Vector2(Screen.width, Screen.height);
		if (current != resolution) {
			resolution = current;
			if (OnResolutionChange != null) {
				OnResolutionChange(current);
			}
		}
	}
}
