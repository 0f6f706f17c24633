// Stand-in for TextMesh Pro's TMP_InputField: its text (clipped to characterLimit and checked against the content
// type) shown in textComponent, with onValueChanged, onEndEdit, onSubmit, onSelect/onDeselect and onValidateInput.
// There is no keyboard; a test types through the stand-in-only TypeStandIn and ends editing with SubmitStandIn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }

        public enum CharacterValidation
        {
            None = 0,
            Digit = 1,
            Integer = 2,
            Decimal = 3,
            Alphanumeric = 4,
            Name = 5,
            Regex = 6,
            EmailAddress = 7,
            CustomValidator = 8
        }

        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SelectionEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private int m_CharacterLimit = 0;
        [SerializeField] private bool m_ReadOnly = false;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] private SelectionEvent m_OnSelect = new SelectionEvent();
        [SerializeField] private SelectionEvent m_OnDeselect = new SelectionEvent();
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        private OnValidateInput m_OnValidateInput;
        private bool m_HasFocus;
        private int m_CaretPosition;

        protected TMP_InputField()
        {
        }

        public TMP_Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                switch (value)
                {
                    case ContentType.IntegerNumber: m_CharacterValidation = CharacterValidation.Integer; m_LineType = LineType.SingleLine; break;
                    case ContentType.DecimalNumber: m_CharacterValidation = CharacterValidation.Decimal; m_LineType = LineType.SingleLine; break;
                    case ContentType.Alphanumeric: m_CharacterValidation = CharacterValidation.Alphanumeric; m_LineType = LineType.SingleLine; break;
                    case ContentType.Name: m_CharacterValidation = CharacterValidation.Name; m_LineType = LineType.SingleLine; break;
                    case ContentType.EmailAddress: m_CharacterValidation = CharacterValidation.EmailAddress; m_LineType = LineType.SingleLine; break;
                    case ContentType.Pin: m_CharacterValidation = CharacterValidation.Digit; m_InputType = InputType.Password; m_LineType = LineType.SingleLine; break;
                    case ContentType.Password: m_CharacterValidation = CharacterValidation.None; m_InputType = InputType.Password; m_LineType = LineType.SingleLine; break;
                    case ContentType.Custom: break;
                    default: m_CharacterValidation = CharacterValidation.None; m_InputType = InputType.Standard; break;
                }
                UpdateLabel();
            }
        }

        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }

        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }

        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }

        public bool multiLine { get { return m_LineType != LineType.SingleLine; } }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }

        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public SubmitEvent onSubmit { get { return m_OnSubmit; } set { m_OnSubmit = value; } }
        public SelectionEvent onSelect { get { return m_OnSelect; } set { m_OnSelect = value; } }
        public SelectionEvent onDeselect { get { return m_OnDeselect; } set { m_OnDeselect = value; } }
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public OnValidateInput onValidateInput { get { return m_OnValidateInput; } set { m_OnValidateInput = value; } }

        public bool isFocused { get { return m_HasFocus; } }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int stringPosition { get { return caretPosition; } set { caretPosition = value; } }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            SetText(input, false);
        }

        // Text set from code keeps only the characters the content type allows, up to characterLimit.
        protected void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_Text == value) return;
            string result = value;
            if (m_CharacterValidation != CharacterValidation.None && m_CharacterValidation != CharacterValidation.CustomValidator
                && m_CharacterValidation != CharacterValidation.Regex)
            {
                var sb = new System.Text.StringBuilder();
                foreach (char c in value)
                {
                    char v = Validate(sb.ToString(), sb.Length, c);
                    if (v != 0) sb.Append(v);
                }
                result = sb.ToString();
            }
            if (m_CharacterLimit > 0 && result.Length > m_CharacterLimit) result = result.Substring(0, m_CharacterLimit);
            if (m_Text == result) return;
            m_Text = result;
            if (m_CaretPosition > m_Text.Length) m_CaretPosition = m_Text.Length;
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        // Whether ch may be added at pos: the content type's rule (the character, or 0 to refuse it).
        protected char Validate(string text, int pos, char ch)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Digit:
                    return ch >= '0' && ch <= '9' ? ch : '\0';
                case CharacterValidation.Integer:
                case CharacterValidation.Decimal:
                    {
                        bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
                        if (cursorBeforeDash) return '\0';
                        if (ch >= '0' && ch <= '9') return ch;
                        if (ch == '-' && pos == 0 && text.IndexOf('-') < 0) return ch;
                        if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal
                            && text.IndexOf('.') < 0 && text.IndexOf(',') < 0) return ch;
                        return '\0';
                    }
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(ch) && ch < 128 ? ch : '\0';
                case CharacterValidation.Name:
                    {
                        if (char.IsLetter(ch))
                        {
                            bool wordStart = pos == 0 || text[pos - 1] == ' ';
                            return wordStart ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
                        }
                        if (ch == '\'') return text.IndexOf('\'') < 0 && pos > 0 && text[pos - 1] != ' ' ? ch : '\0';
                        if (ch == ' ') return pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' ? ch : '\0';
                        return '\0';
                    }
                case CharacterValidation.EmailAddress:
                    {
                        if (char.IsLetterOrDigit(ch) && ch < 128) return ch;
                        if (ch == '@') return text.IndexOf('@') < 0 ? ch : '\0';
                        const string allowed = "!#$%&'*+-/=?^_`{|}~";
                        if (allowed.IndexOf(ch) >= 0) return ch;
                        if (ch == '.') return pos > 0 && text[pos - 1] != '.' ? ch : '\0';
                        return '\0';
                    }
                // Regex and CustomValidator accept every character here; in TextMesh Pro they test
                // the character against the field's regex or its validator asset, neither of which
                // this stub holds.
                default:
                    return ch;
            }
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                // Password fields always mask with '*' here, while TextMesh Pro uses the field's
                // configurable asterisk character.
                m_TextComponent.text = m_InputType == InputType.Password ? new string('*', m_Text.Length) : m_Text;
            }
            if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public void ActivateInputField()
        {
            // Focus takes hold at once here, so isFocused is true straight after the call; in
            // TextMesh Pro activation is deferred to a later frame update and a keyboard may open.
            if (m_HasFocus || !IsActive() || !IsInteractable()) return;
            m_HasFocus = true;
            m_CaretPosition = m_Text.Length;
        }

        public void DeactivateInputField(bool clearSelection = false)
        {
            if (!m_HasFocus) return;
            m_HasFocus = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            m_OnSelect.Invoke(m_Text);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
            m_OnDeselect.Invoke(m_Text);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        // Stand-in only: types the characters at the caret as the on-screen keyboard would: each one goes through
        // onValidateInput (or the content type's rule) and characterLimit; onValueChanged fires once per change.
        public void TypeStandIn(string characters)
        {
            if (characters == null || m_ReadOnly || !IsInteractable()) return;
            ActivateInputField();
            foreach (char c in characters)
            {
                if (m_CharacterLimit > 0 && m_Text.Length >= m_CharacterLimit) break;
                int pos = Mathf.Clamp(m_CaretPosition, 0, m_Text.Length);
                char v = m_OnValidateInput != null ? m_OnValidateInput(m_Text, pos, c) : Validate(m_Text, pos, c);
                if (v == 0) continue;
                m_Text = m_Text.Insert(pos, v.ToString());
                m_CaretPosition = pos + 1;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        // Stand-in only: presses the keyboard's done key: onSubmit, then editing ends (onEndEdit).
        public void SubmitStandIn()
        {
            m_OnSubmit.Invoke(m_Text);
            if (m_HasFocus) DeactivateInputField();
            else m_OnEndEdit.Invoke(m_Text);
        }
    }
}
