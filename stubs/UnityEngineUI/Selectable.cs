// Stand-in of UnityEngine.UI selectables (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar): a plain replacement that
// lets the project's code run; not the real library. A click reaches Button/Toggle through OnPointerClick (ExecuteEvents) or Press().
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock
		{
			get
			{
				ColorBlock c = new ColorBlock();
				c.normalColor = Color.white; c.highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f);
				c.pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f); c.selectedColor = c.highlightedColor;
				c.disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f); c.colorMultiplier = 1f; c.fadeDuration = 0.1f;
				return c;
			}
		}
	}

	public struct SpriteState
	{
		public Sprite highlightedSprite { get; set; }
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
		public Sprite disabledSprite { get; set; }
	}

	public struct Navigation
	{
		[System.Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public static Navigation defaultNavigation { get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] SpriteState m_SpriteState;
		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; } }
		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		/// <summary>Interactable, and no enclosing CanvasGroup forbids it.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			Transform t = transform;
			while (t != null)
			{
				CanvasGroup g = t.GetComponent<CanvasGroup>();
				if (g != null)
				{
					if (g.enabled && !g.interactable) return false;
					if (g.ignoreParentGroups) break;
				}
				t = t.parent;
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
		}

		/// <summary>
		/// These pointer and select handlers are empty here, so no color tint, sprite swap or
		/// animation is ever applied and colors and spriteState are only stored. A pointer press
		/// also does not select the object as it does in Unity.
		/// </summary>
		public virtual void OnPointerDown(PointerEventData eventData) { }
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		void Press()
		{
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData) { Press(); }
	}

	public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
	{
		public enum ToggleTransition { None, Fade }
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleTransition toggleTransition = ToggleTransition.Fade;
		public Graphic graphic;
		public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] ToggleGroup m_Group;
		[SerializeField] bool m_IsOn;

		public ToggleGroup group
		{
			get { return m_Group; }
			set { SetToggleGroup(value, true); }
		}

		public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
		public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

		protected override void OnEnable()
		{
			SetToggleGroup(m_Group, false);
			PlayEffect();
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
		}

		void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			if (setMemberValue) m_Group = newGroup;
			if (newGroup != null && IsActive()) newGroup.RegisterToggle(this);
			if (newGroup != null && m_IsOn && IsActive()) newGroup.NotifyToggleOn(this);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this, sendCallback);
				}
			}
			PlayEffect();
			if (sendCallback) onValueChanged.Invoke(m_IsOn);
		}

		void PlayEffect()
		{
			// This is always instant here, whatever toggleTransition says, while Unity fades over
			// a short time when the transition is Fade.
			if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
		}

		void InternalToggle()
		{
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
			InternalToggle();
		}

		public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] bool m_AllowSwitchOff;
		readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		/// <summary>
		/// Unity throws an ArgumentException when the toggle is not registered in this group, while
		/// this stub checks nothing and simply switches off every other registered toggle.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (t == toggle) continue;
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
		}

		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public bool AnyTogglesOn() { return m_Toggles.Any(t => t.isOn); }
		public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t.isOn); }
		public Toggle GetFirstActiveToggle() { return m_Toggles.FirstOrDefault(t => t.isOn); }
		public void SetAllTogglesOff(bool sendCallback = true)
		{
			bool old = m_AllowSwitchOff;
			m_AllowSwitchOff = true;
			foreach (Toggle t in m_Toggles.ToArray())
			{
				if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
			}
			m_AllowSwitchOff = old;
		}
		public void EnsureValidState()
		{
			if (!m_AllowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
		}
	}

	public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_FillRect;
		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue = 0;
		[SerializeField] float m_MaxValue = 1;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
		public float normalizedValue
		{
			get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
			set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
		}
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		/// <summary>
		/// Only the value is kept here: unlike Unity, the fill and handle rects are never moved,
		/// and drags (OnDrag below) do not change the value.
		/// </summary>
		protected virtual void Set(float input, bool sendCallback)
		{
			float newValue = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
			if (m_WholeNumbers) newValue = Mathf.Round(newValue);
			if (m_Value == newValue) return;
			m_Value = newValue;
			if (sendCallback) m_OnValueChanged.Invoke(newValue);
		}

		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler, IInitializePotentialDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] RectTransform m_HandleRect;
		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_Value;
		[SerializeField] float m_Size = 0.2f;
		[SerializeField] int m_NumberOfSteps;
		[SerializeField] ScrollEvent m_OnValueChanged = new ScrollEvent();

		public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float value
		{
			get { float v = m_Value; if (m_NumberOfSteps > 1) v = Mathf.Round(v * (m_NumberOfSteps - 1)) / (m_NumberOfSteps - 1); return v; }
			set { Set(value, true); }
		}
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

		/// <summary>
		/// As with Slider, handleRect is never positioned or sized here from value and size, and
		/// drags do nothing, unlike Unity.
		/// </summary>
		void Set(float input, bool sendCallback)
		{
			float old = m_Value;
			m_Value = Mathf.Clamp01(input);
			if (old == value) return;
			if (sendCallback) m_OnValueChanged.Invoke(value);
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
	}
}
