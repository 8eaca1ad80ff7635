// Stand-in for the engine's API: the transform hierarchy. A position is the parent's position
// plus the local position; rotation and scale do not move children.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		[SerializeField] Vector3 m_LocalPosition;
		[SerializeField] Vector3 m_LocalScale = new Vector3(1, 1, 1);
		[SerializeField] Quaternion m_LocalRotation = Quaternion.identity;

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.position + m_LocalPosition; }
			set { m_LocalPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) { return m_Children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			bool wasLive = gameObject.IsLive;
			Vector3 world = position;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			m_Parent = parent;
			if (parent != null) parent.m_Children.Add(this);
			else if (!gameObject.m_IsAsset) Engine.AddRoot(gameObject);
			if (worldPositionStays) position = world;
			if (wasLive != gameObject.IsLive) Engine.Sync(gameObject);
		}

		public void DetachChildren()
		{
			foreach (Transform child in m_Children.ToArray()) child.SetParent(null, true);
		}

		/// <summary>
		/// Only direct children are searched, by exact name; unlike Unity, a name containing '/' is
		/// not followed as a path to a deeper child.
		/// </summary>
		public Transform Find(string n)
		{
			foreach (Transform child in m_Children)
			{
				if (child.name == n) return child;
			}
			return null;
		}

		public Transform FindChild(string n) { return Find(n); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		/// <summary>Adding a UI component turns the transform into a RectTransform, as in the engine.</summary>
		internal void BecomeRectTransform()
		{
			var rect = new RectTransform();
			rect.m_GameObject = m_GameObject;
			rect.m_Parent = m_Parent;
			rect.m_Children = m_Children;
			rect.localPosition = localPosition;
			rect.localScale = localScale;
			rect.localRotation = localRotation;
			if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = rect;
			foreach (Transform child in m_Children) child.m_Parent = rect;
			m_GameObject.m_Components[0] = rect;
			m_GameObject.m_Transform = rect;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Rect rect
		{
			// The rect is built from sizeDelta and pivot alone, ignoring the anchors. With the
			// default 100 by 100 size and centred pivot it is (-50, -50, 100, 100). Unity also
			// widens the size by the parent's size when anchorMin and anchorMax differ.
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}
	}
}
