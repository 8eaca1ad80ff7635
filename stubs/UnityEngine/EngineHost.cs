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

		/// <summary>
		/// Runs frames until no scene load, destruction or coroutine is pending (one waiting frame by
		/// frame for at most a second), or until the limit. Coroutines still waiting at the limit
		/// repeat forever: later settles don't wait for them.
		/// </summary>
		public static void Settle(float maxSeconds)
		{
			float end = Engine.time + maxSeconds;
			// Animations that run frame by frame get a little time; some such loops only wait.
			float loopsEnd = Engine.time + Math.Min(maxSeconds, 1f);
			Engine.RunFrame();
			while ((Engine.HasPendingWork && Engine.time < end || Engine.HasFrameLoops && Engine.time < loopsEnd) && !Application.quitRequested) Engine.RunFrame();
			if (Engine.HasPendingWork) Engine.MarkLoops();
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

		/// <summary>
		/// The active object of that name that a tap can reach; "NAME#N" is the Nth of several with
		/// the same name, in the order the screen lists them.
		/// </summary>
		public static GameObject Find(string name)
		{
			int nth = 1;
			int hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
			else nth = 1;
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (go.m_Name == name && go.activeInHierarchy && Reachable(go) && --nth == 0) return go;
			}
			return null;
		}

		static bool HasWords(GameObject go)
		{
			foreach (Text text in go.GetComponentsInChildren<Text>())
			{
				if (text.enabled && text.text.Trim().Length > 0) return true;
			}
			return false;
		}

		/// <summary>The object's name, with #N when several active objects share it.</summary>
		static string Label(GameObject target)
		{
			int count = 0, place = 0;
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (go.m_Name != target.m_Name || !go.activeInHierarchy || !Reachable(go)) continue;
				count++;
				if (go == target) place = count;
			}
			return count > 1 ? target.m_Name + "#" + place : target.m_Name;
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

		/// <summary>A flick: a press on the object that leaves it by travel (screen units) and is lifted a frame later, so no click.</summary>
		public static bool Flick(string name, Vector2 travel)
		{
			GameObject go = Find(name);
			if (go == null) return false;
			var data = new PointerEventData(EventSystem.current) { position = new Vector2(go.transform.position.x, go.transform.position.y), clickTime = Engine.time };
			bool handled = Bubble(go, data, ExecuteEvents.pointerEnterHandler);
			handled |= Bubble(go, data, ExecuteEvents.pointerDownHandler);
			Engine.RunFrame();
			data.position += travel;
			handled |= Bubble(go, data, ExecuteEvents.pointerExitHandler);
			handled |= Bubble(go, data, ExecuteEvents.pointerUpHandler);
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

		/// <summary>Extra glyphs drawn over the map at world positions (such as '@' on the player).</summary>
		public static Func<IEnumerable<KeyValuePair<Vector3, char>>> marks;

		struct Glyph
		{
			public Vector3 position;
			public int order;
			public int layer;
			public char glyph;
		}

		/// <summary>
		/// The screen as text: the scene's name, what the main camera sees as glyphs (one per world
		/// unit), each visible picture showing another camera's view (such as a minimap), then the
		/// text of every visible Text (inside a button, shown as [button name] text) and slider.
		/// </summary>
		public static string Render() { return Render(true); }

		/// <summary>The scene's name and the texts, without the sprites.</summary>
		public static string RenderTexts() { return Render(false); }

		static string Render(bool withMap)
		{
			var sb = new StringBuilder();
			sb.AppendLine("== " + Engine.activeScene + " ==");
			var glyphs = new List<Glyph>();
			var texts = new List<string>();
			var pictures = new List<RawImage>();
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (!Visible(go)) continue;
				foreach (Component c in go.m_Components)
				{
					var sprite = c as SpriteRenderer;
					if (sprite != null && sprite.enabled && sprite.sprite != null && sprite.sprite.m_Glyph != ' ' && !(go.transform is RectTransform))
					{
						glyphs.Add(new Glyph { position = go.transform.position, order = sprite.sortingOrder, layer = go.layer, glyph = sprite.sprite.m_Glyph });
					}
					var picture = c as RawImage;
					if (picture != null && picture.enabled && picture.texture is RenderTexture) pictures.Add(picture);
					var text = c as Text;
					if (text != null && text.enabled && text.text.Trim().Length > 0)
					{
						var button = text.GetComponentInParent<Button>();
						string line = text.text.Trim().Replace("\n", "\n    ");
						if (button != null) line = "[" + Label(button.gameObject) + "] " + line + (button.IsInteractable() ? "" : " (greyed)");
						texts.Add(line);
					}
					var iconButton = c as Button;
					if (iconButton != null && iconButton.enabled && !HasWords(go))
					{
						// A button without words shows the names of its pictures, and the material
						// of one drawn with its own (such as "locked").
						var names = new List<string>();
						foreach (Image image in go.GetComponentsInChildren<Image>())
						{
							if (image != iconButton.targetGraphic && image.enabled && image.sprite != null) names.Add(image.sprite.name + (image.material != null ? " (" + image.material.name + ")" : ""));
						}
						texts.Add("[" + Label(go) + "] " + string.Join(", ", names) + (iconButton.IsInteractable() ? "" : " (greyed)"));
					}
					var slider = c as Slider;
					if (slider != null && slider.enabled)
					{
						texts.Add("[" + slider.name + "] " + slider.value.ToString(CultureInfo.InvariantCulture) + " of " + slider.maxValue.ToString(CultureInfo.InvariantCulture));
					}
				}
			}
			if (marks != null)
			{
				foreach (var mark in marks()) glyphs.Add(new Glyph { position = mark.Key, order = int.MaxValue, layer = -1, glyph = mark.Value });
			}
			if (withMap)
			{
				Camera camera = Camera.main;
				if (camera != null)
				{
					int halfHeight = Mathf.FloorToInt(camera.orthographicSize);
					int halfWidth = Mathf.FloorToInt(camera.orthographicSize * Screen.width / Screen.height);
					Vector3 c = camera.transform.position;
					View(sb, glyphs, camera, Mathf.RoundToInt(c.x) - halfWidth - 0.5f, Mathf.RoundToInt(c.y) - halfHeight - 0.5f, 1, 1, 2 * halfWidth + 1, 2 * halfHeight + 1);
				}
				foreach (RawImage picture in pictures)
				{
					Camera viewer = null;
					foreach (GameObject go in Engine.AllSceneObjects())
					{
						var cam = go.GetComponent<Camera>();
						if (cam != null && cam.isActiveAndEnabled && cam.targetTexture == picture.texture) viewer = cam;
					}
					if (viewer == null) continue;
					var texture = (RenderTexture)picture.texture;
					// A character stands for three units of the picture's size.
					int cols = Math.Max(1, (int)(picture.rectTransform.sizeDelta.x / 3));
					int rows = Math.Max(1, (int)(picture.rectTransform.sizeDelta.y / 3));
					float worldHeight = 2 * viewer.orthographicSize;
					float worldWidth = worldHeight * texture.width / texture.height;
					Vector3 c = viewer.transform.position;
					sb.AppendLine("[" + picture.name + "]");
					View(sb, glyphs, viewer, c.x - worldWidth / 2, c.y - worldHeight / 2, worldWidth / cols, worldHeight / rows, cols, rows);
				}
			}
			foreach (string line in texts) sb.AppendLine(line);
			return sb.ToString();
		}

		/// <summary>Draws the glyphs a camera renders into a grid of cells of the world, top row first.</summary>
		static void View(StringBuilder sb, List<Glyph> glyphs, Camera camera, float left, float bottom, float cellWidth, float cellHeight, int cols, int rows)
		{
			var grid = new char[rows, cols];
			var order = new int[rows, cols];
			for (int y = 0; y < rows; y++)
			{
				for (int x = 0; x < cols; x++)
				{
					grid[y, x] = ' ';
					order[y, x] = int.MinValue;
				}
			}
			foreach (Glyph g in glyphs)
			{
				if (g.layer >= 0 && (camera.cullingMask & (1 << g.layer)) == 0) continue;
				if (g.layer < 0 && camera.targetTexture != null && camera.cullingMask == -1) continue;
				int x = (int)Math.Floor((g.position.x - left) / cellWidth);
				int y = rows - 1 - (int)Math.Floor((g.position.y - bottom) / cellHeight);
				if (x < 0 || y < 0 || x >= cols || y >= rows || order[y, x] > g.order) continue;
				grid[y, x] = g.glyph;
				order[y, x] = g.order;
			}
			var lines = new List<string>();
			for (int y = 0; y < rows; y++)
			{
				var row = new StringBuilder();
				for (int x = 0; x < cols; x++) row.Append(grid[y, x]);
				lines.Add(row.ToString().TrimEnd());
			}
			// A view with nothing in it is not printed.
			if (lines.Exists(line => line.Length > 0)) foreach (string line in lines) sb.AppendLine(line);
		}
	}
}
