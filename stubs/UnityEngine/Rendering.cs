// Stand-in for the engine's API: drawing, animation and sound draw and play nothing. A sprite is a
// placeholder with a name and the character the host prints for it; animators keep their
// triggers and audio sources keep what they play.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		internal char m_Glyph;

		internal Sprite(string name, char glyph)
		{
			m_Name = name;
			m_Glyph = glyph;
		}
	}

	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Texture : Object { }

	public sealed class RenderTexture : Texture
	{
		internal readonly int width, height;

		/// <summary>
		/// The depth argument is dropped in this stub; in Unity it sets the bits of the texture's
		/// depth buffer.
		/// </summary>
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class Shader : Object { }

	public sealed class Material : Object
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		/// <summary>
		/// The shader is ignored and the material keeps only its integer settings, unlike Unity,
		/// where the material renders with that shader.
		/// </summary>
		public Material(Shader shader) { }

		public void SetInt(string name, int value) { ints[name] = value; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public RenderTexture targetTexture;
		/// <summary>The layers drawn: bit n set draws objects on layer n.</summary>
		public int cullingMask = -1;

		/// <summary>The first enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllSceneObjects())
				{
					if (go.tag != "MainCamera" || !go.activeInHierarchy) continue;
					var camera = go.GetComponent<Camera>();
					if (camera != null && camera.enabled) return camera;
				}
				return null;
			}
		}
	}

	public sealed class AnimationClip : Object
	{
		public float length;

		internal AnimationClip(string name, float length)
		{
			m_Name = name;
			this.length = length;
		}
	}

	public class RuntimeAnimatorController : Object
	{
		internal AnimationClip[] m_Clips = new AnimationClip[0];
		public AnimationClip[] animationClips { get { return m_Clips; } }
	}

	public sealed class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		internal readonly List<string> triggers = new List<string>();

		public void SetTrigger(string name) { triggers.Add(name); }
	}

	[System.Serializable]
	public sealed class AnimationCurve
	{
		[SerializeField] float[] m_Times = new float[0];
		[SerializeField] float[] m_Values = new float[0];

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve { m_Times = new[] { timeStart, timeEnd }, m_Values = new[] { valueStart, valueEnd } };
		}

		/// <summary>Straight lines between the keys, flat outside them.</summary>
		public float Evaluate(float time)
		{
			int n = m_Times.Length;
			if (n == 0) return 0;
			if (time <= m_Times[0]) return m_Values[0];
			for (int i = 1; i < n; i++)
			{
				if (time <= m_Times[i])
				{
					float t = (time - m_Times[i - 1]) / (m_Times[i] - m_Times[i - 1]);
					return m_Values[i - 1] + (m_Values[i] - m_Values[i - 1]) * t;
				}
			}
			return m_Values[n - 1];
		}
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name) { m_Name = name; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		internal readonly List<AudioClip> played = new List<AudioClip>();
		bool playing;

		/// <summary>
		/// Stays true after Play until Stop is called, even for a clip that does not loop, unlike
		/// Unity, where it turns false once such a clip ends.
		/// </summary>
		public bool isPlaying { get { return playing; } }

		public void Play()
		{
			playing = clip != null;
			if (playing) played.Add(clip);
		}

		public void Stop() { playing = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null) played.Add(oneShot);
		}
	}
}
