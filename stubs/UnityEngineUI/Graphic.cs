// Stand-in of UnityEngine.UI graphics (Graphic, MaskableGraphic, VertexHelper, Image, RawImage): a plain replacement that lets
// the project's code run; not the real library. Nothing is drawn: the components keep the state that the code reads.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

	public interface ICanvasElement
	{
		void Rebuild(CanvasUpdate executing);
		Transform transform { get; }
		void LayoutComplete();
		void GraphicUpdateComplete();
		bool IsDestroyed();
	}

	public class CanvasUpdateRegistry
	{
		public static CanvasUpdateRegistry instance { get; } = new CanvasUpdateRegistry();
		/// <summary>
		/// These calls do nothing here, so no element is ever rebuilt; Unity queues the element for
		/// the next canvas update, and its TryRegister reports false for an element already queued.
		/// </summary>
		public static void RegisterCanvasElementForLayoutRebuild(ICanvasElement element) { }
		public static bool TryRegisterCanvasElementForLayoutRebuild(ICanvasElement element) { return true; }
		public static void RegisterCanvasElementForGraphicRebuild(ICanvasElement element) { }
		public static void UnRegisterCanvasElementForRebuild(ICanvasElement element) { }
		public static bool IsRebuildingLayout() { return false; }
		public static bool IsRebuildingGraphics() { return false; }
	}

	/// <summary>Mesh builder passed to OnPopulateMesh; keeps the vertices and triangles it is given.</summary>
	public class VertexHelper : System.IDisposable
	{
		readonly List<UIVertex> m_Verts = new List<UIVertex>();
		readonly List<int> m_Indices = new List<int>();

		public int currentVertCount { get { return m_Verts.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }
		public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
		public void Dispose() { Clear(); }
		public void AddVert(UIVertex v) { m_Verts.Add(v); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
		{
			UIVertex v = UIVertex.simpleVert;
			v.position = position; v.color = color; v.uv0 = uv0;
			m_Verts.Add(v);
		}
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = m_Verts.Count;
			for (int i = 0; i < 4; i++) m_Verts.Add(verts[i]);
			AddTriangle(start, start + 1, start + 2);
			AddTriangle(start + 2, start + 3, start);
		}
		public void PopulateUIVertex(ref UIVertex vertex, int i) { vertex = m_Verts[i]; }
		public void SetUIVertex(UIVertex vertex, int i) { m_Verts[i] = vertex; }
		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); foreach (int i in m_Indices) stream.Add(m_Verts[i]); }
	}

	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour, ICanvasElement
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		[SerializeField] protected Material m_Material;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>
		/// Sibling index here; Unity returns the renderer's absolute depth on the canvas.
		/// </summary>
		public int depth { get { return transform.GetSiblingIndex(); } }
		public virtual Material defaultMaterial { get { return null; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return null; } }

		public virtual void SetAllDirty() { }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
		public virtual void SetNativeSize() { }
		/// <summary>
		/// Checks only the enabled state and raycastTarget and ignores the point and camera; Unity
		/// also consults ICanvasRaycastFilter components such as masks.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled && raycastTarget; }

		/// <summary>
		/// Leaves the mesh empty; Unity's Graphic fills one quad covering the rect.
		/// </summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		/// <summary>The renderer's tint, which CrossFadeAlpha/CrossFadeColor set (at once: nothing is drawn).</summary>
		public CanvasRenderer canvasRenderer
		{
			get { CanvasRenderer r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); }
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			CanvasRenderer r = canvasRenderer;
			Color c = r.GetColor();
			if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
			if (useAlpha) c.a = targetColor.a;
			r.SetColor(c);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;
		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
		public virtual void RecalculateClipping() { }
		public virtual void RecalculateMasking() { }
		public virtual void SetClipRect(Rect clipRect, bool validRect) { }
	}

	public class Image : MaskableGraphic, ILayoutElement
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		[SerializeField] Sprite m_Sprite;
		[SerializeField] Type m_Type = Type.Simple;
		[SerializeField] bool m_PreserveAspect;
		[SerializeField] bool m_FillCenter = true;
		[SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
		[SerializeField] float m_FillAmount = 1f;
		[SerializeField] bool m_FillClockwise = true;
		[SerializeField] int m_FillOrigin;
		Sprite m_OverrideSprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; } set { m_OverrideSprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
		public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
		public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
		public float alphaHitTestMinimumThreshold { get; set; }
		public bool useSpriteMesh { get; set; }
		/// <summary>
		/// Fixed values here; Unity reads the sprite's border and derives pixelsPerUnit from the
		/// sprite and canvas.
		/// </summary>
		public bool hasBorder { get { return false; } }
		public float pixelsPerUnit { get { return 1f; } }
		/// <summary>
		/// Null without a sprite; Unity falls back to the material's texture or a white texture.
		/// </summary>
		public override Texture mainTexture { get { Sprite s = overrideSprite; return s != null ? s.texture : null; } }

		public override void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null || rectTransform == null) return;
			rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth { get { Sprite s = overrideSprite; return s != null ? s.rect.width : 0; } }
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight { get { Sprite s = overrideSprite; return s != null ? s.rect.height : 0; } }
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
		/// <summary>
		/// Null without a texture; Unity falls back to a white texture.
		/// </summary>
		public override Texture mainTexture { get { return m_Texture; } }

		public override void SetNativeSize()
		{
			if (m_Texture == null || rectTransform == null) return;
			rectTransform.sizeDelta = new Vector2(m_Texture.width * uvRect.width, m_Texture.height * uvRect.height);
		}
	}
}
