// Stand-in of UnityEngine.UI layout (layout groups, ContentSizeFitter, LayoutElement, LayoutRebuilder, LayoutUtility), CanvasScaler,
// GraphicRaycaster and the mesh effects (Shadow, Outline): a plain replacement that lets the project's code run; not the real library.
// The layout groups keep their settings and report a preferred size computed from their children; they do not move children.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		void CalculateLayoutInputHorizontal();
		void CalculateLayoutInputVertical();
		float minWidth { get; }
		float preferredWidth { get; }
		float flexibleWidth { get; }
		float minHeight { get; }
		float preferredHeight { get; }
		float flexibleHeight { get; }
		int layoutPriority { get; }
	}

	public interface ILayoutController { void SetLayoutHorizontal(); void SetLayoutVertical(); }
	public interface ILayoutGroup : ILayoutController { }
	public interface ILayoutSelfController : ILayoutController { }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }

	public static class LayoutUtility
	{
		/// <summary>The value from the enabled layout elements of rect (highest priority wins, then the largest). When no
		/// element gives a value, the rect's own size stands in (there is no real layout pass to size it otherwise).</summary>
		public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
		{
			ILayoutElement source;
			return GetLayoutProperty(rect, property, defaultValue, out source);
		}

		public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
		{
			source = null;
			if (rect == null) return 0;
			float min = defaultValue;
			int maxPriority = int.MinValue;
			foreach (Component c in rect.GetComponents<Component>())
			{
				ILayoutElement e = c as ILayoutElement;
				if (e == null) continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.isActiveAndEnabled) continue;
				float v = property(e);
				if (v < 0) continue;
				if (e.layoutPriority > maxPriority) { min = v; maxPriority = e.layoutPriority; source = e; }
				else if (e.layoutPriority == maxPriority && v > min) { min = v; source = e; }
			}
			return min;
		}

		public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0); }
		public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0); }
		public static float GetPreferredWidth(RectTransform rect)
		{
			float v = Mathf.Max(GetMinWidth(rect), GetLayoutProperty(rect, e => e.preferredWidth, 0));
			return v > 0 || rect == null ? v : rect.rect.width;
		}
		public static float GetPreferredHeight(RectTransform rect)
		{
			float v = Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0));
			return v > 0 || rect == null ? v : rect.rect.height;
		}
		public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0); }
		public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0); }
		public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
		public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
	}

	public static class LayoutRebuilder
	{
		/// <summary>
		/// Both are empty here: no layout is recalculated, whereas Unity computes sizes at once or
		/// on the next rebuild and positions children.
		/// </summary>
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		[SerializeField] bool m_IgnoreLayout;
		[SerializeField] float m_MinWidth = -1, m_MinHeight = -1, m_PreferredWidth = -1, m_PreferredHeight = -1, m_FlexibleWidth = -1, m_FlexibleHeight = -1;
		[SerializeField] int m_LayoutPriority = 1;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
		public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
		public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
		public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
		public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
		public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
		public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
		protected RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>Active children that take part in the layout.</summary>
		protected List<RectTransform> rectChildren
		{
			get
			{
				List<RectTransform> list = new List<RectTransform>();
				for (int i = 0; i < transform.childCount; i++)
				{
					RectTransform rt = transform.GetChild(i) as RectTransform;
					if (rt == null || !rt.gameObject.activeInHierarchy) continue;
					ILayoutIgnorer ig = rt.GetComponent<ILayoutIgnorer>();
					if (ig != null && ig.ignoreLayout) continue;
					list.Add(rt);
				}
				return list;
			}
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		/// <summary>
		/// Fixed values here: a group reports min 0 and flexible -1 whatever its children hold,
		/// while Unity sums or takes the largest of its children's min and flexible sizes.
		/// </summary>
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { return 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { return 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
		/// <summary>
		/// Marks nothing here, while Unity queues the group for a layout rebuild.
		/// </summary>
		protected void SetDirty() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		[SerializeField] protected float m_Spacing;
		[SerializeField] protected bool m_ChildForceExpandWidth = true;
		[SerializeField] protected bool m_ChildForceExpandHeight = true;
		[SerializeField] protected bool m_ChildControlWidth = true;
		[SerializeField] protected bool m_ChildControlHeight = true;

		public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }
		public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }
		public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }
		public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }
		public bool childScaleWidth { get; set; }
		public bool childScaleHeight { get; set; }
		public bool reverseArrangement { get; set; }

		/// <summary>Preferred size along an axis: stacked along the group's own axis, the largest child across it.</summary>
		protected float PreferredAlong(int axis, bool isVertical)
		{
			List<RectTransform> children = rectChildren;
			float size = 0;
			foreach (RectTransform rt in children)
			{
				// The child's preferred size is always used here, and the childControl and
				// childScale settings are ignored; in Unity, a child that is not controlled counts
				// with its own rect size, and scale multiplies sizes when childScale is set.
				float s = LayoutUtility.GetPreferredSize(rt, axis);
				size = (axis == 1) == isVertical ? size + s : Mathf.Max(size, s);
			}
			if ((axis == 1) == isVertical && children.Count > 1) size += m_Spacing * (children.Count - 1);
			return size + (axis == 0 ? padding.horizontal : padding.vertical);
		}
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float preferredWidth { get { return PreferredAlong(0, false); } }
		public override float preferredHeight { get { return PreferredAlong(1, false); } }
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
		public override float preferredWidth { get { return PreferredAlong(0, true); } }
		public override float preferredHeight { get { return PreferredAlong(1, true); } }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField] protected Corner m_StartCorner = Corner.UpperLeft;
		[SerializeField] protected Axis m_StartAxis = Axis.Horizontal;
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField] protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField] protected int m_ConstraintCount = 2;

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

		/// <summary>Columns and rows that the children fill (with no constraint, one column per cell that fits the width).</summary>
		void Grid(out int cols, out int rows)
		{
			int n = rectChildren.Count;
			if (m_Constraint == Constraint.FixedColumnCount) { cols = m_ConstraintCount; rows = Mathf.CeilToInt(n / (float)cols); }
			else if (m_Constraint == Constraint.FixedRowCount) { rows = m_ConstraintCount; cols = Mathf.CeilToInt(n / (float)rows); }
			else
			{
				float width = rectTransform != null ? rectTransform.rect.width - padding.horizontal : 0;
				// Unity's flexible grid reports a preferred column count of the square root of the
				// child count, rounded up; this stub instead fits as many cells as the current
				// width holds. Example: width 350, cell 100, spacing 10 gives floor(360.001 / 110)
				// = 3 columns.
				cols = Mathf.Max(1, Mathf.FloorToInt((width + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
				rows = Mathf.CeilToInt(n / (float)cols);
			}
		}

		public override float preferredWidth
		{
			get { int c, r; Grid(out c, out r); return padding.horizontal + c * m_CellSize.x + Mathf.Max(0, c - 1) * m_Spacing.x; }
		}
		public override float preferredHeight
		{
			get { int c, r; Grid(out c, out r); return padding.vertical + r * m_CellSize.y + Mathf.Max(0, r - 1) * m_Spacing.y; }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
	{
		public enum FitMode { Unconstrained, MinSize, PreferredSize }

		[SerializeField] protected FitMode m_HorizontalFit = FitMode.Unconstrained;
		[SerializeField] protected FitMode m_VerticalFit = FitMode.Unconstrained;

		public FitMode horizontalFit { get { return m_HorizontalFit; } set { m_HorizontalFit = value; } }
		public FitMode verticalFit { get { return m_VerticalFit; } set { m_VerticalFit = value; } }

		/// <summary>Sizes the rect along one axis to its min or preferred size.</summary>
		void HandleSelfFittingAlongAxis(int axis)
		{
			FitMode fit = axis == 0 ? m_HorizontalFit : m_VerticalFit;
			RectTransform rt = transform as RectTransform;
			if (fit == FitMode.Unconstrained || rt == null) return;
			float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
			Vector2 sd = rt.sizeDelta;
			if (axis == 0) sd.x = size; else sd.y = size;
			rt.sizeDelta = sd;
		}

		/// <summary>
		/// These run only when called directly, while Unity calls them during its layout rebuild.
		/// </summary>
		public virtual void SetLayoutHorizontal() { HandleSelfFittingAlongAxis(0); }
		public virtual void SetLayoutVertical() { HandleSelfFittingAlongAxis(1); }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		public enum Unit { Centimeters, Millimeters, Inches, Points, Picas }

		/// <summary>
		/// The settings are only stored: the canvas's scale factor is never changed here, while
		/// Unity updates it each frame from the chosen scale mode.
		/// </summary>
		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] protected float m_ReferencePixelsPerUnit = 100;
		[SerializeField] protected float m_ScaleFactor = 1;
		[SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField] protected ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] protected float m_MatchWidthOrHeight = 0;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public Unit physicalUnit { get; set; } = Unit.Points;
		public float fallbackScreenDPI { get; set; } = 96;
		public float defaultSpriteDPI { get; set; } = 96;
		public float dynamicPixelsPerUnit { get; set; } = 1;
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
		public bool ignoreReversedGraphics { get; set; } = true;
		public BlockingObjects blockingObjects { get; set; } = BlockingObjects.None;
		/// <summary>
		/// Appends nothing, while Unity adds the graphics under the pointer to the list.
		/// </summary>
		public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList) { }
	}

	public interface IMeshModifier { void ModifyMesh(VertexHelper verts); }

	public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
	{
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		[SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
		[SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
		[SerializeField] bool m_UseGraphicAlpha = true;

		public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
		public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
		public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
		/// <summary>
		/// Leaves the mesh unchanged, so no shadow is drawn, and Outline draws no outline; Unity
		/// adds offset copies of the vertices in the effect colour.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh) { }
	}

	public class Outline : Shadow { }
}
