// Helpers the scene builders use to make objects as the engine's scene files would hold them.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Make
{
	public static GameObject Object(string name, Transform parent)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	public static T Object<T>(string name, Transform parent) where T : Component
	{
		return Object(name, parent).AddComponent<T>();
	}

	/// <summary>A child of a prefab asset: it is only ever copied.</summary>
	public static GameObject Part(string name, GameObject prefab)
	{
		var go = new GameObject(name);
		go.transform.SetParent(prefab.transform, false);
		return go;
	}

	/// <summary>The main camera, the event system and the event manager every scene has.</summary>
	public static Camera SceneBasics()
	{
		var camera = Object<Camera>("Main Camera", null);
		camera.tag = "MainCamera";
		camera.orthographicSize = 7.5f;
		camera.transform.position = new Vector3(0, 0, -10);
		Object<EventSystem>("EventSystem", null);
		Object<EventManager>("EventManager", null);
		return camera;
	}

	public static Transform Canvas(string name)
	{
		var canvas = Object(name, null);
		canvas.AddComponent<RectTransform>();
		return canvas.transform;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		var label = Object<Text>(name, parent);
		label.text = text;
		return label;
	}

	public static Button Button(string name, Transform parent, string label, UnityAction onClick)
	{
		var go = Object(name, parent);
		var image = go.AddComponent<Image>();
		var button = go.AddComponent<Button>();
		button.image = image;
		if (label != null) Label("Text", go.transform, label);
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>A panel hidden by its hat until shown.</summary>
	public static GameObject Panel(string name, Transform parent, bool hidden)
	{
		var go = Object(name, parent);
		go.AddComponent<CanvasGroup>();
		go.AddComponent<InvisibleHat>().isOn = hidden;
		return go;
	}

	public static Slider Slider(string name, Transform parent, float min, float max, UnityAction<float> onChanged)
	{
		var slider = Object<Slider>(name, parent);
		slider.minValue = min;
		slider.maxValue = max;
		slider.wholeNumbers = true;
		if (onChanged != null) slider.onValueChanged.AddListener(onChanged);
		return slider;
	}
}
