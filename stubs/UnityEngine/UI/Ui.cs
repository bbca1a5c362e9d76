// Stand-in for Unity's uGUI (UnityEngine.UI: Graphic, Text, Image, RawImage, Selectable, Button, InputField, ScrollRect)
// and UnityEngine.Canvas: components that keep the values set on them and draw nothing.
using System;
using UnityEngine.Events;

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		[SerializeField] private Camera m_Camera;
		[SerializeField] private float m_ScaleFactor = 1f;
		[SerializeField] private int m_SortingOrder;

		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		private static Material s_DefaultMaterial;

		[SerializeField] private Material m_Material;
		[SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);

		public static Material defaultGraphicMaterial
		{
			get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material { name = "Default UI Material" }); }
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		/// <summary>
		/// Nothing in this stub invokes onClick, unlike Unity, where a click on an interactable
		/// button invokes it.
		/// </summary>
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
	}

	public class InputField : Selectable
	{
		[SerializeField] private string m_Text = string.Empty;

		public string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	public class ScrollRect : MonoBehaviour
	{
		[SerializeField] private RectTransform m_Content;
		[SerializeField] private RectTransform m_Viewport;
		[SerializeField] private float m_VerticalNormalizedPosition;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		/// <summary>
		/// Only stores the value, unclamped, and moves no content, unlike Unity, where this
		/// position is derived from content and viewport bounds and setting it scrolls the content.
		/// </summary>
		public float verticalNormalizedPosition { get { return m_VerticalNormalizedPosition; } set { m_VerticalNormalizedPosition = value; } }

		/// <summary>
		/// Empty here, whereas Unity zeroes the scroll velocity.
		/// </summary>
		public void StopMovement()
		{
		}
	}
}
