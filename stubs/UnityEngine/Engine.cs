// Stand-in for the engine's API: the engine's own loop (life cycle, coroutines, deferred
// destruction and scene loading). Internal; the host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static int suspendLifeCycle;
		internal static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
		internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		internal static readonly List<Exception> errors = new List<Exception>();
		internal static string activeScene = "";
		internal static int frame;
		internal static float time;
		internal const float deltaTime = 0.02f;

		internal static void AddRoot(GameObject go)
		{
			if (!roots.Contains(go)) roots.Add(go);
			go.m_InScene = true;
			Sync(go);
		}

		internal static void RemoveRoot(GameObject go)
		{
			roots.Remove(go);
			go.m_InScene = false;
		}

		internal static IEnumerable<GameObject> Subtree(GameObject go)
		{
			var stack = new Stack<Transform>();
			stack.Push(go.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				if (t.m_Destroyed) continue;
				yield return t.gameObject;
				for (int i = t.m_Children.Count - 1; i >= 0; i--) stack.Push(t.m_Children[i]);
			}
		}

		internal static List<GameObject> AllSceneObjects()
		{
			var all = new List<GameObject>();
			foreach (GameObject root in roots.ToArray())
			{
				if (!root.m_Destroyed) all.AddRange(Subtree(root));
			}
			return all;
		}

		/// <summary>Brings every script under the object in line with its active and enabled state.</summary>
		internal static void Sync(GameObject go)
		{
			if (suspendLifeCycle > 0 || go.m_Destroyed) return;
			foreach (GameObject g in new List<GameObject>(Subtree(go)))
			{
				foreach (Component c in g.m_Components.ToArray())
				{
					var mb = c as MonoBehaviour;
					if (mb == null || mb.m_Destroyed) continue;
					if (g.IsLive && !mb.m_Awoken)
					{
						mb.m_Awoken = true;
						behaviours.Add(mb);
						Call(mb, "Awake");
					}
					bool on = mb.m_Awoken && g.IsLive && mb.enabled && !mb.m_Destroyed;
					if (on && !mb.m_OnEnabled)
					{
						mb.m_OnEnabled = true;
						Call(mb, "OnEnable");
					}
					else if (!on && mb.m_OnEnabled)
					{
						mb.m_OnEnabled = false;
						Call(mb, "OnDisable");
					}
					if (!g.activeInHierarchy) StopCoroutines(mb, null);
				}
			}
		}

		internal static object Call(MonoBehaviour mb, string method)
		{
			MethodInfo m = Messages.Find(mb.GetType(), method);
			if (m == null || m.GetParameters().Length != 0) return null;
			try
			{
				return m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e);
		}

		internal static void ScheduleDestroy(Object obj)
		{
			if (!toDestroy.Contains(obj)) toDestroy.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			var go = obj as GameObject;
			if (go != null)
			{
				var all = new List<GameObject>(Subtree(go));
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) Disable(c as MonoBehaviour);
				}
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components.ToArray()) Forget(c);
					g.m_Destroyed = true;
				}
				Transform t = go.transform;
				if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
				roots.Remove(go);
				return;
			}
			var component = (Component)obj;
			// A Transform is left in place without any message, while Unity also refuses to
			// destroy it but logs an error.
			if (component is Transform) return;
			Disable(component as MonoBehaviour);
			Forget(component);
			component.gameObject.m_Components.Remove(component);
		}

		static void Disable(MonoBehaviour mb)
		{
			if (mb == null || mb.m_Destroyed || !mb.m_OnEnabled) return;
			mb.m_OnEnabled = false;
			Call(mb, "OnDisable");
		}

		static void Forget(Component c)
		{
			if (c.m_Destroyed) return;
			var mb = c as MonoBehaviour;
			if (mb != null)
			{
				StopCoroutines(mb, null);
				if (mb.m_Awoken) Call(mb, "OnDestroy");
				behaviours.Remove(mb);
			}
			c.m_Destroyed = true;
		}

		/// <summary>The coroutine being run, whose loop mark the coroutines it starts take on.</summary>
		static Coroutine advancing;

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine(owner, routine);
			co.looping = advancing != null && advancing.looping;
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Marks the coroutines still waiting when a settle ran out as loops: they no longer hold a settle up.</summary>
		internal static void MarkLoops()
		{
			foreach (Coroutine co in coroutines)
			{
				if (!co.done && !(co.waitingFor is WaitForEndOfFrame)) co.looping = true;
			}
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
		{
			foreach (Coroutine co in coroutines)
			{
				if (co.owner == owner && (routine == null || co.routine == routine)) co.done = true;
			}
		}

		static void Advance(Coroutine co)
		{
			Coroutine outer = advancing;
			advancing = co;
			try
			{
				Step(co);
			}
			finally
			{
				advancing = outer;
			}
		}

		static void Step(Coroutine co)
		{
			co.lastFrame = frame;
			co.waitingFor = null;
			while (!co.done)
			{
				if (co.stack.Count == 0)
				{
					co.done = true;
					return;
				}
				IEnumerator e = co.stack.Peek();
				bool moved;
				try
				{
					moved = e.MoveNext();
				}
				catch (Exception ex)
				{
					Report(ex);
					co.done = true;
					return;
				}
				if (!moved)
				{
					co.stack.Pop();
					continue;
				}
				object y = e.Current;
				if (y is IEnumerator)
				{
					co.stack.Push((IEnumerator)y);
					continue;
				}
				co.waitingFor = y;
				var wait = y as WaitForSeconds;
				// The wait counts simulated time, not real time, so it lasts a set number of
				// frames. For example, WaitForSeconds(0.05) yielded when time is t resumes in the
				// third frame after, when time reaches t + 0.06, because t + 0.04 still falls
				// short.
				if (wait != null) co.resumeAt = time + wait.m_Seconds;
				return;
			}
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.m_Destroyed)
				{
					co.done = true;
					continue;
				}
				object w = co.waitingFor;
				bool resume;
				if (w is WaitForEndOfFrame) resume = endOfFrame;
				else if (endOfFrame) resume = false;
				else if (w is WaitForSeconds) resume = time >= co.resumeAt - 0.0001f && co.lastFrame < frame;
				else if (w is YieldInstruction) resume = !((YieldInstruction)w).KeepWaiting;
				else resume = co.lastFrame < frame;
				if (resume) Advance(co);
			}
			coroutines.RemoveAll(co => co.done);
		}

		/// <summary>A scene load, a destruction, a script not started yet, or a coroutine (not a loop) waiting for time or for something to finish.</summary>
		internal static bool HasPendingWork
		{
			get
			{
				if (pendingLoads.Count > 0 || toDestroy.Count > 0) return true;
				foreach (MonoBehaviour mb in behaviours)
				{
					if (!mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed) return true;
				}
				foreach (Coroutine co in coroutines)
				{
					if (!co.done && !co.looping && !(co.waitingFor is WaitForEndOfFrame)) return true;
				}
				return false;
			}
		}

		/// <summary>A coroutine going on frame by frame (an animation, or a wait that may never end).</summary>
		internal static bool HasFrameLoops
		{
			get
			{
				foreach (Coroutine co in coroutines)
				{
					if (!co.done && !co.looping && co.waitingFor is WaitForEndOfFrame) return true;
				}
				return false;
			}
		}

		internal static void RunFrame()
		{
			frame++;
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_Started || !mb.m_OnEnabled || mb.m_Destroyed) continue;
				mb.m_Started = true;
				var routine = Call(mb, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine);
			}
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed) Call(mb, "Update");
			}
			StepCoroutines(false);
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.m_Started && mb.m_OnEnabled && !mb.m_Destroyed) Call(mb, "LateUpdate");
			}
			StepCoroutines(true);
			ProcessDestroys();
			ProcessSceneLoads();
			Input.EndFrame();
			// Time moves by exactly deltaTime each frame, however long the frame really took,
			// while Unity's clock follows real time.
			time += deltaTime;
		}

		static void ProcessDestroys()
		{
			while (toDestroy.Count > 0)
			{
				Object obj = toDestroy[0];
				toDestroy.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		static void ProcessSceneLoads()
		{
			// A load finishes in one go at the end of a frame once activation is allowed, while in
			// Unity it takes several frames of loading in the background.
			while (pendingLoads.Count > 0 && pendingLoads[0].operation.allowSceneActivation)
			{
				var load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				LoadScene(load.name, load.mode);
				load.operation.m_Done = true;
			}
		}

		internal static void LoadScene(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject root in roots.ToArray())
				{
					if (!root.m_KeepOnLoad) DestroyNow(root);
				}
				ProcessDestroys();
				activeScene = name;
			}
			// An unknown scene name throws KeyNotFoundException here, while Unity logs an error
			// and loads nothing.
			Build(sceneBuilders[name]);
			SceneManager.OnSceneLoaded(mode);
		}

		/// <summary>Runs a builder with the life cycle held back, then wakes what it made.</summary>
		internal static void Build(Action builder)
		{
			suspendLifeCycle++;
			try
			{
				builder();
			}
			finally
			{
				suspendLifeCycle--;
			}
			foreach (GameObject root in roots.ToArray()) Sync(root);
		}

		internal static void Reset()
		{
			foreach (GameObject root in roots.ToArray()) DestroyNow(root);
			ProcessDestroys();
			roots.Clear();
			behaviours.Clear();
			coroutines.Clear();
			pendingLoads.Clear();
			errors.Clear();
			activeScene = "";
			Input.Reset();
		}
	}
}
