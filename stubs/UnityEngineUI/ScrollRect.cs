// Stand-in of UnityEngine.UI.ScrollRect (and Mask, RectMask2D): a plain replacement that lets the project's code run; not the
// real library. The normalized position is kept as state (and mirrored into the scrollbars); nothing moves by inertia.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler, ICanvasElement
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] MovementType m_MovementType = MovementType.Elastic;
		[SerializeField] float m_Elasticity = 0.1f;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] float m_ScrollSensitivity = 1.0f;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		// (0,1) = top left, as a freshly laid out list starts
		Vector2 m_Normalized = new Vector2(0f, 1f);
		Vector2 m_Velocity;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public float elasticity { get { return m_Elasticity; } set { m_Elasticity = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
		public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
		public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
		public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
		public float horizontalScrollbarSpacing { get; set; }
		public float verticalScrollbarSpacing { get; set; }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		public Vector2 normalizedPosition
		{
			get { return m_Normalized; }
			set { SetNormalized(value); }
		}
		public float horizontalNormalizedPosition
		{
			get { return m_Normalized.x; }
			set { SetNormalized(new Vector2(value, m_Normalized.y)); }
		}
		public float verticalNormalizedPosition
		{
			get { return m_Normalized.y; }
			set { SetNormalized(new Vector2(m_Normalized.x, value)); }
		}

		/// <summary>
		/// Here the position is only stored, mirrored into the scrollbars and reported at once. The
		/// content never moves, whereas Unity derives the position from the content and viewport
		/// bounds, moves the content, and fires onValueChanged from LateUpdate.
		/// </summary>
		void SetNormalized(Vector2 value)
		{
			if (m_MovementType == MovementType.Clamped) value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
			if (value == m_Normalized) return;
			m_Normalized = value;
			if (m_HorizontalScrollbar != null) m_HorizontalScrollbar.SetValueWithoutNotify(value.x);
			if (m_VerticalScrollbar != null) m_VerticalScrollbar.SetValueWithoutNotify(value.y);
			m_OnValueChanged.Invoke(value);
		}

		public void StopMovement() { m_Velocity = Vector2.zero; }
		public virtual void Rebuild(CanvasUpdate executing) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { m_Velocity = Vector2.zero; }
		/// <summary>
		/// Drag and scroll input do nothing in this stub, while in Unity they move the content.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData data) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// Unity also requires a Graphic on the object for the mask to be enabled, while this stub
		/// checks only IsActive.
		/// </summary>
		public virtual bool MaskEnabled() { return IsActive(); }
	}

	[RequireComponent(typeof(RectTransform))]
	public class RectMask2D : UIBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Vector4 padding { get; set; }
	}
}
