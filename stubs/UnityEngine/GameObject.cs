// Stand-in for the engine's API: game objects, their components and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal string m_Tag = "Untagged";
		internal bool m_KeepOnLoad;
		internal bool m_InScene;
		internal bool m_IsAsset;

		/// <summary>
		/// Any int is kept in this stub, while Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool detached)
		{
			m_Name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!detached) Engine.AddRoot(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is taken as a tag in this stub, while Unity throws for a tag that is not
			// defined.
			set { m_Tag = value; }
		}

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
				{
					if (!t.m_GameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		/// <summary>In a loaded scene (not a prefab asset) and active.</summary>
		internal bool IsLive { get { return !m_Destroyed && transform.root.gameObject.m_InScene && activeInHierarchy; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			if (typeof(RectTransform).IsAssignableFrom(type) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(CanvasGroup))
			{
				if (!(m_Transform is RectTransform)) m_Transform.BecomeRectTransform();
				if (type == typeof(RectTransform)) return m_Transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			Cloner.InitDefaults(c, 0);
			m_Components.Add(c);
			Engine.Sync(this);
			return c;
		}

		public T GetComponent<T>() { return transform.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		/// <summary>Active objects only.</summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				// A name containing '/' is compared whole here, while Unity walks it as a path
				// through the hierarchy.
				if (go.m_Name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				// A tag that is not defined gives null in this stub, unlike Unity, which throws.
				if (go.m_Tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.m_Transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName() { return m_GameObject.m_Name; }
		internal override void SetName(string value) { m_GameObject.m_Name = value; }

		public T GetComponent<T>()
		{
			foreach (Component c in m_GameObject.m_Components)
			{
				if (c is T && !c.m_Destroyed) return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in m_GameObject.m_Components)
			{
				if (c is T && !c.m_Destroyed) found.Add((T)(object)c);
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			foreach (GameObject go in Engine.Subtree(m_GameObject))
			{
				if (!go.activeInHierarchy && go != m_GameObject) continue;
				T c = go.transform.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			foreach (GameObject go in Engine.Subtree(m_GameObject))
			{
				if (!go.activeInHierarchy && go != m_GameObject) continue;
				found.AddRange(go.transform.GetComponents<T>());
			}
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.m_Parent)
			{
				T c = t.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method of that name, at any access level, on every script of the object.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.Send(m_GameObject, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in Engine.Subtree(m_GameObject))
			{
				if (go.activeInHierarchy) received |= Messages.Send(go, methodName, parameter);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}
	}

	internal static class Messages
	{
		static readonly Dictionary<string, MethodInfo> cache = new Dictionary<string, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo method;
			if (cache.TryGetValue(key, out method)) return method;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
					{
						method = m;
						break;
					}
				}
				if (method != null) break;
			}
			cache[key] = method;
			return method;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			if (!go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.m_Destroyed) continue;
				MethodInfo m = Find(c.GetType(), name);
				if (m == null) continue;
				received = true;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
				try
				{
					m.Invoke(c, args);
				}
				catch (TargetInvocationException e)
				{
					Engine.Report(e.InnerException);
				}
			}
			return received;
		}
	}
}
