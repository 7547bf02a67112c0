// Stand-in of UnityEngine.UI.InputField: a plain replacement that lets the project's code run; not the real library.
// No keyboard: text is set from code (the start's "type" command sets text and ends the edit with EndEdit()). The text
// component under the field shows the text (masked for passwords) and the placeholder shows while it is empty.
// EndEdit() is the stand-in's own entry for ending an edit (onEndEdit).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum InputType { Standard, AutoCorrect, Password }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }
		public delegate char OnValidateInput(string text, int charIndex, char addedChar);

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType = ContentType.Standard;
		[SerializeField] InputType m_InputType = InputType.Standard;
		[SerializeField] char m_AsteriskChar = '*';
		[SerializeField] LineType m_LineType = LineType.SingleLine;
		[SerializeField] CharacterValidation m_CharacterValidation = CharacterValidation.None;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] bool m_ReadOnly;
		bool m_Focused;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
		public ContentType contentType
		{
			get { return m_ContentType; }
			set
			{
				m_ContentType = value;
				if (value == ContentType.Password || value == ContentType.Pin) m_InputType = InputType.Password;
				else if (value != ContentType.Custom) m_InputType = InputType.Standard;
				switch (value)
				{
					case ContentType.IntegerNumber: case ContentType.Pin: m_CharacterValidation = CharacterValidation.Integer; break;
					case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; break;
					case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; break;
					case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; break;
					case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; break;
					case ContentType.Custom: break;
					default: m_CharacterValidation = CharacterValidation.None; break;
				}
				UpdateLabel();
			}
		}
		public InputType inputType { get { return m_InputType; } set { m_InputType = value; UpdateLabel(); } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
		public bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
		public char asteriskChar { get { return m_AsteriskChar; } set { m_AsteriskChar = value; UpdateLabel(); } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Mathf.Max(0, value); text = m_Text; } }
		public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		/// <summary>
		/// onValidateInput is stored but never called in this stub, whereas Unity calls it for each
		/// character that is typed.
		/// </summary>
		public OnValidateInput onValidateInput { get; set; }
		public bool isFocused { get { return m_Focused; } }
		public int caretPosition { get; set; }
		public int selectionAnchorPosition { get; set; }
		public int selectionFocusPosition { get; set; }
		public bool shouldHideMobileInput { get; set; }
		public Color caretColor { get; set; } = Color.white;
		public Color selectionColor { get; set; } = Color.white;

		public string text { get { return m_Text; } set { SetText(value, true); } }
		public void SetTextWithoutNotify(string input) { SetText(input, false); }

		void SetText(string value, bool sendCallback)
		{
			string v = value ?? string.Empty;
			v = v.Replace("\0", string.Empty);
			if (m_LineType == LineType.SingleLine) v = v.Replace("\n", "").Replace("\r", "");
			if (m_CharacterValidation != CharacterValidation.None)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				foreach (char c in v) if (IsValidChar(sb.ToString(), c)) sb.Append(c);
				v = sb.ToString();
			}
			if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
			if (m_Text == v) { UpdateLabel(); return; }
			m_Text = v;
			caretPosition = v.Length;
			UpdateLabel();
			if (sendCallback) m_OnValueChanged.Invoke(m_Text);
		}

		bool IsValidChar(string sofar, char c)
		{
			switch (m_CharacterValidation)
			{
				case CharacterValidation.Integer: return char.IsDigit(c) || (c == '-' && sofar.Length == 0);
				case CharacterValidation.Decimal: return char.IsDigit(c) || (c == '-' && sofar.Length == 0) || (c == '.' && !sofar.Contains("."));
				case CharacterValidation.Alphanumeric: return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || (c >= '0' && c <= '9');
				// Name only filters characters here, while Unity's Name validation also changes
				// the case of letters as they are entered.
				case CharacterValidation.Name: return char.IsLetter(c) || c == ' ' || c == '\'' || c == '-';
				case CharacterValidation.EmailAddress: return c > ' ' && c < 127;
			}
			return true;
		}

		protected override void Awake()
		{
			base.Awake();
			UpdateLabel();
		}

		/// <summary>Shows the text (stars for a password) in the text component, and the placeholder when empty. Unwired, the
		/// children "Text" and "Placeholder" are used, as the editor wires its default input field.</summary>
		void UpdateLabel()
		{
			if (m_TextComponent == null && this != null)
			{
				Transform t = transform.Find("Text");
				if (t != null) m_TextComponent = t.GetComponent<Text>();
				Transform p = transform.Find("Placeholder");
				if (p != null && m_Placeholder == null) m_Placeholder = p.GetComponent<Graphic>();
			}
			if (m_TextComponent != null)
				m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		public void ActivateInputField()
		{
			// Activation only sets the focus flag here, while Unity also starts a keyboard edit
			// with a caret and selection.
			if (!IsActive() || !IsInteractable()) return;
			m_Focused = true;
		}

		public void DeactivateInputField()
		{
			if (!m_Focused) return;
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		/// <summary>Stand-in entry: ends an edit as leaving the field does (onEndEdit with the text).</summary>
		public void EndEdit()
		{
			m_Focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}

		public void ForceLabelUpdate() { UpdateLabel(); }
		/// <summary>
		/// The shift argument is ignored and the selection positions stay as they were, whereas
		/// Unity moves the selection anchor too unless shift is held.
		/// </summary>
		public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; }
		public void MoveTextStart(bool shift) { caretPosition = 0; }

		public override void OnSelect(BaseEventData eventData) { ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { if (m_Focused) DeactivateInputField(); else ActivateInputField(); }

		/// <summary>
		/// Empty here, while Unity redraws the caret and selection on the canvas rebuild; this stub
		/// refreshes the label straight from the setters instead.
		/// </summary>
		public virtual void Rebuild(CanvasUpdate update) { }
		public virtual void LayoutComplete() { }
		public virtual void GraphicUpdateComplete() { }
	}
}
