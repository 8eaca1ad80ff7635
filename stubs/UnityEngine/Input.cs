// Stand-in for the engine's API: button, axis and key state, set by the host from typed commands.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		static readonly HashSet<string> held = new HashSet<string>();
		static readonly HashSet<string> down = new HashSet<string>();
		static readonly HashSet<string> up = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		/// <summary>
		/// Gives the raw value with no smoothing, unlike Unity, where GetAxis eases keyboard axes
		/// in and out by the axis sensitivity and gravity.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		public static float GetAxisRaw(string axisName)
		{
			float v;
			return axes.TryGetValue(axisName, out v) ? v : 0f;
		}

		public static bool GetButton(string buttonName) { return held.Contains(buttonName); }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key.ToString()); }

		internal static void Press(string name)
		{
			if (held.Add(name)) down.Add(name);
		}

		internal static void Release(string name)
		{
			if (held.Remove(name)) up.Add(name);
		}

		internal static void SetAxis(string name, float value) { axes[name] = value; }

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
		}

		internal static void Reset()
		{
			held.Clear();
			EndFrame();
			axes.Clear();
		}
	}
}
