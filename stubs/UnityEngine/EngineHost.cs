// Stand-in for the engine: what only the host needs (scene builders, prefab assets, frames, the
// player's taps and buttons, the screen as text). No game script uses this class.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static void RegisterScene(string name, Action builder) { Engine.sceneBuilders[name] = builder; }

		/// <summary>Loads a scene at once, as the first scene of the program.</summary>
		public static void LoadScene(string name) { Engine.LoadScene(name, SceneManagement.LoadSceneMode.Single); }

		/// <summary>Builds objects into the current scene with their life cycle held back until the end.</summary>
		public static void Build(Action builder) { Engine.Build(builder); }

		/// <summary>An object that is an asset: it is only copied, its scripts never run.</summary>
		public static GameObject Prefab(string name)
		{
			return new GameObject(name, true) { m_IsAsset = true };
		}

		public static Sprite Sprite(string name, char glyph) { return new Sprite(name, glyph); }
		public static AudioClip Clip(string name) { return new AudioClip(name); }

		public static RuntimeAnimatorController Controller(string name, params KeyValuePair<string, float>[] clips)
		{
			var controller = new RuntimeAnimatorController { m_Name = name };
			controller.m_Clips = new AnimationClip[clips.Length];
			for (int i = 0; i < clips.Length; i++) controller.m_Clips[i] = new AnimationClip(clips[i].Key, clips[i].Value);
			return controller;
		}

		public static TextAsset Text(string name, string text) { return new TextAsset { m_Name = name, m_Text = text }; }

		public static IList<string> Triggers(Animator animator) { return animator.triggers; }
		public static IList<AudioClip> Played(AudioSource source) { return source.played; }

		public static void RunFrame() { Engine.RunFrame(); }

		public static void RunFrames(int count)
		{
			for (int i = 0; i < count; i++) Engine.RunFrame();
		}

		/// <summary>Lets game time pass.</summary>
		public static void Wait(float seconds)
		{
			float end = Engine.time + seconds;
			while (Engine.time < end - 0.0001f) Engine.RunFrame();
		}

		/// <summary>Runs frames until no scene load, destruction or coroutine (but one waiting for the end of each frame) is pending, or until the limit.</summary>
		public static void Settle(float maxSeconds)
		{
			float end = Engine.time + maxSeconds;
			Engine.RunFrame();
			while (Engine.HasPendingWork && Engine.time < end && !Application.quitRequested) Engine.RunFrame();
		}

		public static IList<Exception> Errors { get { return Engine.errors; } }
		public static bool QuitRequested { get { return Application.quitRequested; } }
		public static string SceneName { get { return Engine.activeScene; } }
		public static float Time { get { return Engine.time; } }

		/// <summary>Destroys everything, for a fresh start (tests).</summary>
		public static void Reset()
		{
			Engine.Reset();
			Application.quitRequested = false;
		}

		public static void Press(string button) { Input.Press(button); }
		public static void Release(string button) { Input.Release(button); }
		public static void SetAxis(string axis, float value) { Input.SetAxis(axis, value); }

		/// <summary>The active object of that name that a tap can reach.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (go.m_Name == name && go.activeInHierarchy && Reachable(go)) return go;
			}
			return null;
		}

		static bool Reachable(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.m_Parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && (!group.blocksRaycasts || group.alpha <= 0)) return false;
			}
			return true;
		}

		static bool Bubble<T>(GameObject go, BaseEventData data, ExecuteEvents.EventFunction<T> f) where T : IEventSystemHandler
		{
			for (Transform t = go.transform; t != null; t = t.m_Parent)
			{
				if (ExecuteEvents.Execute(t.gameObject, data, f)) return true;
			}
			return false;
		}

		/// <summary>A tap: pointer down, pointer up and click on the object, each going to the nearest handler above it.</summary>
		public static bool Tap(string name) { return Hold(name, 0); }

		public static bool Hold(string name, float seconds)
		{
			GameObject go = Find(name);
			if (go == null) return false;
			var data = new PointerEventData(EventSystem.current) { position = new Vector2(go.transform.position.x, go.transform.position.y), clickTime = Engine.time };
			bool handled = Bubble(go, data, ExecuteEvents.pointerEnterHandler);
			handled |= Bubble(go, data, ExecuteEvents.pointerDownHandler);
			if (seconds > 0) Wait(seconds);
			else Engine.RunFrame();
			handled |= Bubble(go, data, ExecuteEvents.pointerUpHandler);
			handled |= Bubble(go, data, ExecuteEvents.pointerClickHandler);
			return handled;
		}

		/// <summary>Text into an input field, then submitted; on a slider, the number becomes its value.</summary>
		public static bool Type(string name, string text)
		{
			GameObject go = Find(name);
			if (go == null) return false;
			var field = go.GetComponent<InputField>();
			if (field != null && field.IsInteractable())
			{
				field.text = text;
				field.onEndEdit.Invoke(text);
				return true;
			}
			var slider = go.GetComponent<Slider>();
			float value;
			if (slider != null && slider.IsInteractable() && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				slider.value = value;
				return true;
			}
			return false;
		}

		static bool Visible(GameObject go)
		{
			if (!go.IsLive) return false;
			for (Transform t = go.transform; t != null; t = t.m_Parent)
			{
				if (t.localScale.x == 0 || t.localScale.y == 0) return false;
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && group.alpha <= 0) return false;
			}
			return true;
		}

		/// <summary>
		/// The screen as text: the scene's name, the sprites around the main camera as their glyphs,
		/// then the text of every visible Text (inside a button, shown as [button name] text).
		/// </summary>
		public static string Render() { return Render(true); }

		/// <summary>The scene's name and the texts, without the sprites.</summary>
		public static string RenderTexts() { return Render(false); }

		static string Render(bool withMap)
		{
			var sb = new StringBuilder();
			sb.AppendLine("== " + Engine.activeScene + " ==");
			Camera camera = Camera.main;
			var cells = new Dictionary<long, KeyValuePair<int, char>>();
			var texts = new List<string>();
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (!Visible(go)) continue;
				foreach (Component c in go.m_Components)
				{
					var sprite = c as SpriteRenderer;
					if (sprite != null && sprite.enabled && sprite.sprite != null && sprite.sprite.m_Glyph != ' ' && !(go.transform is RectTransform))
					{
						Vector3 p = go.transform.position;
						long key = ((long)Mathf.RoundToInt(p.x) << 32) ^ (uint)Mathf.RoundToInt(p.y);
						KeyValuePair<int, char> old;
						if (!cells.TryGetValue(key, out old) || old.Key <= sprite.sortingOrder)
						{
							cells[key] = new KeyValuePair<int, char>(sprite.sortingOrder, sprite.sprite.m_Glyph);
						}
					}
					var text = c as Text;
					if (text != null && text.enabled && text.text.Trim().Length > 0)
					{
						var button = text.GetComponentInParent<Button>();
						string line = text.text.Trim().Replace("\n", "\n    ");
						if (button != null) line = "[" + button.name + "] " + line + (button.IsInteractable() ? "" : " (greyed)");
						texts.Add(line);
					}
					var slider = c as Slider;
					if (slider != null && slider.enabled)
					{
						texts.Add("[" + slider.name + "] " + slider.value.ToString(CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString(CultureInfo.InvariantCulture));
					}
				}
			}
			if (withMap && camera != null && cells.Count > 0)
			{
				int halfHeight = Mathf.FloorToInt(camera.orthographicSize);
				int halfWidth = Mathf.FloorToInt(camera.orthographicSize * Screen.width / Screen.height);
				int cx = Mathf.RoundToInt(camera.transform.position.x), cy = Mathf.RoundToInt(camera.transform.position.y);
				for (int y = cy + halfHeight; y >= cy - halfHeight; y--)
				{
					var row = new StringBuilder();
					for (int x = cx - halfWidth; x <= cx + halfWidth; x++)
					{
						KeyValuePair<int, char> cell;
						row.Append(cells.TryGetValue(((long)x << 32) ^ (uint)y, out cell) ? cell.Value : ' ');
					}
					sb.AppendLine(row.ToString().TrimEnd());
				}
			}
			foreach (string line in texts) sb.AppendLine(line);
			return sb.ToString();
		}
	}
}
