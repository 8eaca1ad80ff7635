// Stand-in for the engine's API: UI widgets. They keep their values; the host prints the texts
// and taps the buttons.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }

	/// <summary>Alpha 0 hides what is under it; blocksRaycasts false lets taps through.</summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public struct UIVertex
	{
		public Vector3 position;
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] Material m_Material;
		internal bool m_VerticesDirty;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public virtual void SetVerticesDirty() { m_VerticesDirty = true; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] string m_Text = "";
		public int fontSize = 14;
		public TextAnchor alignment;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}

	public class Selectable : UIBehaviour
	{
		internal static Selectable selected;

		[SerializeField] bool m_Interactable = true;
		public Graphic targetGraphic;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		public virtual void Select() { selected = this; }

		/// <summary>Interactable, and no CanvasGroup above it turns interaction off.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			// Every ancestor's CanvasGroup is checked. There is no ignoreParentGroups here, which
			// in Unity stops the walk at such a group.
			for (Transform t = transform; t != null; t = t.parent)
			{
				var group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable) return false;
			}
			return true;
		}
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		void Press()
		{
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}

		public void OnPointerClick(PointerEventData eventData) { Press(); }
		public void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Slider : Selectable
	{
		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		public float minValue = 0;
		public float maxValue = 1;
		public bool wholeNumbers;
		[SerializeField] float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public SliderEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		/// <summary>Kept within bounds; a change calls onValueChanged.</summary>
		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float v = value < minValue ? minValue : value > maxValue ? maxValue : value;
				if (wholeNumbers) v = Mathf.RoundToInt(v);
				if (v == m_Value) return;
				m_Value = v;
				m_OnValueChanged.Invoke(v);
			}
		}
	}

	public class InputField : Selectable
	{
		[System.Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();

		public string text
		{
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public Vector2 normalizedPosition;
	}

	public class VertexHelper
	{
		readonly List<UIVertex> vertices = new List<UIVertex>();

		public void Clear() { vertices.Clear(); }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(vertices); }
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { vertices.AddRange(verts); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		public Graphic graphic { get { return GetComponent<Graphic>(); } }

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
		public Vector2 effectDistance = new Vector2(1, -1);

		/// <summary>
		/// The mesh is left as it is, unlike Unity's Shadow, which adds a copy of the vertices
		/// offset by effectDistance in effectColor.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh) { }
	}

	/// <summary>
	/// Unity's Outline draws four offset copies; here it inherits the empty ModifyMesh, so it
	/// changes nothing.
	/// </summary>
	public class Outline : Shadow { }
}
