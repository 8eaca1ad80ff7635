// Stand-in for the engine's API: scene loading. A scene is built by the builder the host
// registered under its name.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		internal string m_Name;
		public string name { get { return m_Name; } }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene { m_Name = Engine.activeScene }; }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		/// <summary>The load happens at the end of a frame once allowSceneActivation is true.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			if (!Engine.sceneBuilders.ContainsKey(sceneName))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return null;
			}
			var operation = new AsyncOperation();
			Engine.pendingLoads.Add((sceneName, mode, operation));
			return operation;
		}

		internal static void OnSceneLoaded(LoadSceneMode mode)
		{
			if (sceneLoaded != null) sceneLoaded(GetActiveScene(), mode);
		}
	}
}
