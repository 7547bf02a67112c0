// Stand-in of UnityEngine.UI.Text: a plain replacement that lets the project's code run; not the real library.
// No font rendering: the preferred size is approximated from the characters (a CJK or full-width character is one
// fontSize wide, another character half of it; rich-text tags are not counted).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public bool alignByGeometry { get; set; }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
		public bool resizeTextForBestFit { get; set; }
		public int resizeTextMinSize { get; set; } = 10;
		public int resizeTextMaxSize { get; set; } = 40;
		public float pixelsPerUnit { get { return 1f; } }
		public override Texture mainTexture { get { return null; } }

		static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>", RegexOptions.IgnoreCase);

		/// <summary>Approximate width of one line of text at this font size.</summary>
		float LineWidth(string line)
		{
			float w = 0;
			foreach (char ch in line)
			{
				w += ch >= 0x2E80 ? m_FontSize : m_FontSize * 0.5f;
			}
			return w;
		}

		string Visible() { return m_RichText ? s_Tags.Replace(m_Text, "") : m_Text; }

		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual float minWidth { get { return 0; } }
		public virtual float preferredWidth
		{
			get
			{
				float w = 0;
				foreach (string line in Visible().Split('\n')) w = Mathf.Max(w, LineWidth(line));
				return w;
			}
		}
		public virtual float flexibleWidth { get { return -1; } }
		public virtual float minHeight { get { return 0; } }
		public virtual float preferredHeight
		{
			get
			{
				// lines of the text, wrapped at the rect's width when wrapping is on
				float width = rectTransform != null ? rectTransform.rect.width : 0;
				int lines = 0;
				foreach (string line in Visible().Split('\n'))
				{
					float w = LineWidth(line);
					if (m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0 && w > width) lines += Mathf.CeilToInt(w / width);
					else lines++;
				}
				return lines * m_FontSize * m_LineSpacing;
			}
		}
		public virtual float flexibleHeight { get { return -1; } }
		public virtual int layoutPriority { get { return 0; } }
	}
}
