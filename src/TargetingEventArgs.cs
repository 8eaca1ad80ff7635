using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads a targeting request, the dictionary a TargetingAction builds. Abilities store positions
/// as Vector2 or Vector3 and the mode as an int or as an enum, so every reader accepts both.
/// </summary>
public class TargetingEventArgs {

	/// <summary>
	/// The "mode" of a request: how the target is chosen and what the trajectory holds.
	/// </summary>
	public enum Mode {
		/// <summary>A straight line from the shooter through the cursor, "range" tiles long.</summary>
		LINE = 0,
		/// <summary>"range" tiles from the shooter in one of the four directions, "dir".</summary>
		DIRECTION = 1,
		/// <summary>Every tile in sight within "range" of the shooter (and of "additional shooters").</summary>
		AREA = 2,
		/// <summary>The one tile under the cursor, if it is in sight.</summary>
		SHOT = 3
	}

	public static Mode ModeOf(Dictionary<string, object> request) {
		// Convert reads a boxed enum (TargetingEvent.TargetingMode) as well as a boxed int.
		return (Mode)Convert.ToInt32(request["mode"]);
	}

	/// <summary>
	/// A position stored as Vector2 or Vector3; fallback when the key is missing.
	/// </summary>
	public static Vector2 Point(Dictionary<string, object> request, string key, Vector2 fallback) {
		object value;
		if (!request.TryGetValue(key, out value)) {
			return fallback;
		}
		if (value is Vector3) {
			return (Vector3)value;
		}
		return (Vector2)value;
	}

	public static int Int(Dictionary<string, object> request, string key, int fallback) {
		object value;
		return request.TryGetValue(key, out value) ? (int)value : fallback;
	}

	public static bool Bool(Dictionary<string, object> request, string key, bool fallback) {
		object value;
		return request.TryGetValue(key, out value) ? (bool)value : fallback;
	}

	/// <summary>
	/// The value of an optional key, or null.
	/// </summary>
	public static T Get<T>(Dictionary<string, object> request, string key) where T : class {
		object value;
		return request.TryGetValue(key, out value) ? (T)value : null;
	}
}
