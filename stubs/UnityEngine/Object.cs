// Stand-in for the engine's API: the base of every engine object, with the engine's null
// semantics (a destroyed object compares equal to null), cloning and deferred destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string m_Name = "";
		internal bool m_Destroyed;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return Same(this, (Object)other);
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		static bool Same(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
			bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) { return Same(x, y); }
		public static bool operator !=(Object x, Object y) { return !Same(x, y); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation argument is ignored in this stub, unlike Unity, which gives the copy
			// that rotation; only the position is applied.
			return Cloner.Clone(original, null, position);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			// Here too the rotation is dropped and only the position reaches the copy, while Unity
			// applies both.
			return (T)Cloner.Clone(original, null, position);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Cloner.Clone(original, parent, null, worldPositionStays);
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (obj != null) Engine.ScheduleDestroy(obj);
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.m_KeepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.AllSceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components)
				{
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Copies a tree of game objects the way the engine does: every serialized field (public or
	/// marked SerializeField) is copied; arrays, lists and serializable plain objects are copied,
	/// references into the copied tree point at the copies, others are kept.
	/// </summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, Vector3? position, bool worldPositionStays = true)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			Engine.suspendLifeCycle++;
			GameObject copy;
			try
			{
				copy = CloneTree(root, map);
				foreach (var pair in map)
				{
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
				}
				copy.m_Name = root.m_Name + "(Clone)";
				if (parent != null)
				{
					Vector3 world = root.transform.position;
					copy.transform.SetParent(parent, false);
					if (worldPositionStays) copy.transform.position = world;
				}
				else
				{
					Engine.AddRoot(copy);
				}
				if (position.HasValue) copy.transform.position = position.Value;
			}
			finally
			{
				Engine.suspendLifeCycle--;
			}
			Engine.Sync(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.m_Name, true);
			map[source] = copy;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.m_Tag = source.m_Tag;
			copy.layer = source.layer;
			if (source.m_Transform is RectTransform) copy.m_Transform.BecomeRectTransform();
			foreach (Component c in source.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component cc;
				if (c is Transform)
				{
					cc = copy.transform;
				}
				else
				{
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					cc.m_GameObject = copy;
					copy.m_Components.Add(cc);
				}
				map[c] = cc;
			}
			foreach (Transform child in source.transform.m_Children)
			{
				if (child.m_Destroyed) continue;
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<FieldInfo> fields;
			if (fieldCache.TryGetValue(type, out fields)) return fields;
			fields = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!IsSerializableType(f.FieldType)) continue;
					fields.Add(f);
				}
			}
			fieldCache[type] = fields;
			return fields;
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			// A list of lists or an array of lists passes this test and is copied, unlike Unity,
			// whose serializer skips fields of nested container types.
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
			if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t)) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		/// <summary>As the engine's serializer does, a new script has no null string, array, list or serializable object.</summary>
		internal static void InitDefaults(object target, int depth)
		{
			if (depth > 8) return;
			foreach (FieldInfo f in SerializedFields(target.GetType()))
			{
				Type t = f.FieldType;
				if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
				object value;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else
				{
					value = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
					if (!(value is IList)) InitDefaults(value, depth + 1);
				}
				f.SetValue(target, value);
			}
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null))
			{
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string)) return value;
			if (depth > 8) return null;
			if (t.IsArray)
			{
				var source = (Array)value;
				var array = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map, depth + 1), i);
				return array;
			}
			if (value is IList && t.IsGenericType)
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, copy, map, depth + 1);
			return copy;
		}
	}
}
