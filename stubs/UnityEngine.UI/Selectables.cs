// Stand-in for Unity's UI (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup, Slider, InputField, Dropdown, ScrollRect. State and events only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get { return m_Interactable; }
            set { if (m_Interactable == value) return; m_Interactable = value; if (!value && IsSelected()) EventSystem.current.SetSelectedGameObject(null); }
        }
        /// <summary>
        /// Stored only: no tint, sprite swap or animation is applied, since OnSelect, OnDeselect
        /// and the pointer handlers change no visuals here.
        /// </summary>
        public Transition transition { get; set; } = Transition.ColorTint;
        // Unity's default target is the Graphic on the same object, as the editor sets it up.
        public Graphic targetGraphic
        {
            get { return m_TargetGraphic != null ? m_TargetGraphic : (m_TargetGraphic = GetComponent<Graphic>()); }
            set { m_TargetGraphic = value; }
        }
        public Image image
        {
            get { return targetGraphic != null ? targetGraphic as Image : (Image)(m_TargetGraphic = GetComponent<Image>()); }
            set { m_TargetGraphic = value; }
        }
        public bool isPointerInside { get; private set; }
        public bool isPointerDown { get; private set; }

        /// <summary>
        /// Only the component's own flag counts here. Unity's also returns false while a parent
        /// CanvasGroup blocks interaction.
        /// </summary>
        public virtual bool IsInteractable() { return m_Interactable; }

        protected bool IsSelected()
        {
            return EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject;
        }

        public virtual void Select()
        {
            EventSystem es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Unity ignores buttons other than the left one in OnPointerDown and OnPointerUp. Here any
        /// button selects the object and sets or clears isPointerDown.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable()) Select();
            isPointerDown = true;
        }
        public virtual void OnPointerUp(PointerEventData eventData) { isPointerDown = false; }
        public virtual void OnPointerEnter(PointerEventData eventData) { isPointerInside = true; }
        public virtual void OnPointerExit(PointerEventData eventData) { isPointerInside = false; }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }
        public virtual void OnSubmit(BaseEventData eventData) { Press(); }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        private bool m_IsOn;
        private ToggleGroup m_Group;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
        public Graphic graphic { get; set; }

        public bool isOn { get { return m_IsOn; } set { Set(value, true); } }
        public void SetIsOnWithoutNotify(bool value) { Set(value, false); }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn && IsActive()) m_Group.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // In an active group, turning one on turns the others off, and the last one on cannot be turned off unless allowed.
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            if (graphic != null) graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
            if (sendCallback) onValueChanged.Invoke(m_IsOn);
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left) InternalToggle();
        }
        public virtual void OnSubmit(BaseEventData eventData) { InternalToggle(); }

        protected override void OnEnable()
        {
            if (m_Group != null) m_Group.RegisterToggle(this);
        }
        /// <summary>
        /// Unity removes the toggle from its group when it is disabled. Here it stays registered
        /// until destroyed, so a disabled toggle still counts in AnyTogglesOn and is switched off
        /// by NotifyToggleOn.
        /// </summary>
        protected override void OnDestroy()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();
        public bool allowSwitchOff { get; set; }

        public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered with this group. No
        /// such check is made here.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == toggle || t == null) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() { return m_Toggles.Any(t => t != null && t.isOn); }
        public IEnumerable<Toggle> ActiveToggles() { return m_Toggles.Where(t => t != null && t.isOn).ToList(); }
        public Toggle GetFirstActiveToggle() { return m_Toggles.FirstOrDefault(t => t != null && t.isOn); }

        public void SetAllTogglesOff(bool sendCallback = true)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (Toggle t in m_Toggles.ToArray())
            {
                if (t == null) continue;
                if (sendCallback) t.isOn = false; else t.SetIsOnWithoutNotify(false);
            }
            allowSwitchOff = old;
        }

        // As in Unity: a group that may not be all off turns its first toggle on when enabled.
        protected override void Start() { EnsureValidState(); }
        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count > 0 && m_Toggles[0] != null) m_Toggles[0].isOn = true;
            Toggle first = GetFirstActiveToggle();
            if (first != null) NotifyToggleOn(first);
        }
    }

    /// <summary>
    /// Unlike Unity's, this slider has no drag or move handling, so its value changes only through
    /// the setters.
    /// </summary>
    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        private float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; } = Direction.LeftToRight;

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public virtual float value { get { return m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0 : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public virtual void SetValueWithoutNotify(float input) { Set(input, false); }

        private float ClampValue(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            return m_WholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = ClampValue(input);
            if (m_Value == v) return;
            m_Value = v;
            // Unity's Set also moves the fillRect and handleRect anchors to match the value. Here
            // they are never moved.
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = string.Empty;
        private bool m_Focused;
        private ContentType m_ContentType = ContentType.Standard;
        private Text m_TextComponent;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public Graphic placeholder { get; set; }
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
        public int characterLimit { get; set; }
        public InputType inputType { get; set; } = InputType.Standard;
        public LineType lineType { get; set; } = LineType.SingleLine;
        public CharacterValidation characterValidation { get; set; } = CharacterValidation.None;
        public char asteriskChar { get; set; } = '*';
        public bool readOnly { get; set; }
        public bool multiLine { get { return lineType != LineType.SingleLine; } }
        public bool isFocused { get { return m_Focused; } }
        public int caretPosition { get; set; }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: case ContentType.Pin: characterValidation = CharacterValidation.Integer; break;
                    case ContentType.DecimalNumber: characterValidation = CharacterValidation.Decimal; break;
                    case ContentType.Alphanumeric: characterValidation = CharacterValidation.Alphanumeric; break;
                    case ContentType.Name: characterValidation = CharacterValidation.Name; break;
                    case ContentType.EmailAddress: characterValidation = CharacterValidation.EmailAddress; break;
                    case ContentType.Custom: return;
                    default: characterValidation = CharacterValidation.None; break;
                }
                // Unity gives Autocorrected the AutoCorrect input type. Here it gets Standard.
                inputType = value == ContentType.Password || value == ContentType.Pin ? InputType.Password : InputType.Standard;
                if (value != ContentType.Custom && value != ContentType.Standard && value != ContentType.Autocorrected) lineType = LineType.SingleLine;
            }
        }

        public string text { get { return m_Text; } set { SetText(value, true); } }
        public void SetTextWithoutNotify(string input) { SetText(input, false); }

        // As typed text goes through: invalid characters dropped, cut at characterLimit, then onValueChanged.
        private void SetText(string value, bool sendCallback)
        {
            string v = Validate(value ?? string.Empty);
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (m_Text == v) return;
            m_Text = v;
            caretPosition = v.Length;
            UpdateLabel();
            if (sendCallback) onValueChanged.Invoke(m_Text);
        }

        private string Validate(string s)
        {
            if (characterValidation == CharacterValidation.None) return s;
            if (lineType == LineType.SingleLine) s = s.Replace("\n", "").Replace("\r", "");
            var sb = new System.Text.StringBuilder();
            foreach (char c in s)
            {
                bool ok;
                switch (characterValidation)
                {
                    case CharacterValidation.Integer: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0); break;
                    case CharacterValidation.Decimal: ok = char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && sb.ToString().IndexOf('.') < 0); break;
                    // Unity accepts only ASCII letters and digits here. char.IsLetterOrDigit also
                    // keeps letters such as 'é'.
                    case CharacterValidation.Alphanumeric: ok = char.IsLetterOrDigit(c); break;
                    // Unity's Name check also capitalises the first letter of each word and limits
                    // repeated spaces and apostrophes. Here characters are only kept or dropped.
                    case CharacterValidation.Name: ok = char.IsLetter(c) || c == ' ' || c == '\''; break;
                    // EmailAddress lands here. Unity keeps letters, digits, a single '@' and a
                    // fixed set of punctuation, while this keeps every non-whitespace character.
                    default: ok = !char.IsWhiteSpace(c); break;
                }
                if (ok) sb.Append(c);
            }
            return sb.ToString();
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = inputType == InputType.Password ? new string(asteriskChar, m_Text.Length) : m_Text;
            if (placeholder != null) placeholder.enabled = m_Text.Length == 0;
        }

        // Focus is given at once (Unity waits for the next frame).
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable()) return;
            if (EventSystem.current != null && !IsSelected()) EventSystem.current.SetSelectedGameObject(gameObject);
            m_Focused = true;
        }

        public void DeactivateInputField()
        {
            if (!m_Focused) return;
            m_Focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public void MoveTextEnd(bool shift) { caretPosition = m_Text.Length; }
        public void MoveTextStart(bool shift) { caretPosition = 0; }
        public void ForceLabelUpdate() { UpdateLabel(); }

        public override void OnSelect(BaseEventData eventData) { ActivateInputField(); }
        public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); }
        /// <summary>
        /// Unity reacts only to the left button here. In this stub any button activates the field.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!m_Focused) { ActivateInputField(); return; }
            onSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        protected override void OnEnable() { UpdateLabel(); }
        protected override void OnDisable() { DeactivateInputField(); }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }
            public string text { get; set; }
            public Sprite image { get; set; }
        }
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;

        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public Text itemText { get; set; }
        public Image itemImage { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public bool isExpanded { get; private set; }
        public List<OptionData> options { get { return m_Options; } set { m_Options = value ?? new List<OptionData>(); RefreshShownValue(); } }

        public int value { get { return m_Value; } set { Set(value, true); } }
        public void SetValueWithoutNotify(int input) { Set(input, false); }

        private void Set(int input, bool sendCallback)
        {
            int v = Mathf.Clamp(input, 0, Math.Max(0, m_Options.Count - 1));
            if (m_Value == v) return;
            m_Value = v;
            RefreshShownValue();
            if (sendCallback) onValueChanged.Invoke(m_Value);
        }

        public void RefreshShownValue()
        {
            OptionData data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : string.Empty;
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options) { m_Options.AddRange(options); RefreshShownValue(); }
        public void AddOptions(List<string> options) { foreach (string s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) m_Options.Add(new OptionData(s)); RefreshShownValue(); }
        public void ClearOptions() { m_Options.Clear(); m_Value = 0; RefreshShownValue(); }

        /// <summary>
        /// Only the flag changes. Unity builds the option list from the template and adds a
        /// blocker, which Hide destroys.
        /// </summary>
        public void Show() { if (IsActive() && IsInteractable()) isExpanded = true; }
        public void Hide() { isExpanded = false; }
        public virtual void OnPointerClick(PointerEventData eventData) { Show(); }

        protected override void Start() { RefreshShownValue(); }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        /// <summary>
        /// Kept as a value of its own because content is never moved. Unity computes the position
        /// from where the content sits in the viewport.
        /// </summary>
        private Vector2 m_Normalized = new Vector2(0, 1);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
        public bool dragging { get; private set; }

        // (0, 0) is the bottom-left end of the content, (0, 1) the top; a new scroll view starts at the top.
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

        private void SetNormalized(Vector2 v)
        {
            if (m_Normalized.x == v.x && m_Normalized.y == v.y) return;
            m_Normalized = v;
            onValueChanged.Invoke(v);
        }

        public void StopMovement() { velocity = new Vector2(0, 0); }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            dragging = true;
            velocity = new Vector2(0, 0);
        }

        // A drag of d pixels moves the position by d over the content size (a fixed 1000 px when the content has no size).
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging) return;
            Move(eventData.delta);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { dragging = false; }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive()) return;
            Vector2 d = data.scrollDelta;
            Move(new Vector2(d.x * scrollSensitivity, d.y * scrollSensitivity));
        }

        /// <summary>
        /// Unity scales by how far the content overhangs the viewport, not by the whole content.
        /// With 1000 px of content in a 400 px view, a 60 px drag moves 0.1 in Unity and 0.06 here.
        /// Unity's Elastic mode may also overshoot 0 to 1 until it springs back, but here it is
        /// clamped.
        /// </summary>
        private void Move(Vector2 delta)
        {
            float w = content != null && content.rect.width > 0 ? content.rect.width : 1000f;
            float h = content != null && content.rect.height > 0 ? content.rect.height : 1000f;
            float x = horizontal ? m_Normalized.x - delta.x / w : m_Normalized.x;
            float y = vertical ? m_Normalized.y - delta.y / h : m_Normalized.y;
            if (movementType != MovementType.Unrestricted) { x = Mathf.Clamp01(x); y = Mathf.Clamp01(y); }
            SetNormalized(new Vector2(x, y));
        }
    }
}
