/*
 * Binds one public field of an object to a label and a TextMeshPro input through a FieldWrapper.
 * Init records the field and its owner, copies the current value into the wrapper, sets the label
 * and picks the input's content type from the field kind. OnEndEdit parses the typed text into the
 * wrapper slot for that kind, and SetValue writes it back to the owner and raises onValueSet. Bool
 * fields cannot be typed into: they change only through BoolTrigger. GetFieldType reduces a
 * System.Type to one of the wrapper's kinds.
 */
using System.Reflection;
using TMPro;
using UnityEngine;

namespace ClassInspector {
    public class UIFieldWrapperInput : MonoBehaviour {
        public TMP_Text label;
        public TMP_InputField input;

        [Space]
        public FieldWrapper field;

        protected FieldInfo fieldInfo;
        protected object target;
        protected object value;
        public System.Action onValueSet;

        public void Init(FieldInfo fieldInfo, object target) {
            this.fieldInfo = fieldInfo;
            this.target = target;
            this.field.fieldName = fieldInfo.Name;
            FillValue();

            InitLabel();
            InitInputField();
        }

        /// <summary>
        /// Looks up the field named by the wrapper's preset fieldName. GetField without flags finds
        /// only public fields, and it returns null when no field has that name.
        /// </summary>
        public void Init(Object objectTarget) {
            var fieldInfo = objectTarget.GetType().GetField(this.field.fieldName);
            Init(fieldInfo, objectTarget);
        }

        public virtual void InitLabel() {
            label.text = field.fieldName;
        }

        public void InitInputField() {
            input.interactable = true;
            switch (field.fieldType) {
                case FieldWrapper.FieldType.Int:
                    input.contentType = TMP_InputField.ContentType.IntegerNumber;
                    break;
                case FieldWrapper.FieldType.Float:
                    input.contentType = TMP_InputField.ContentType.DecimalNumber;
                    break;
                case FieldWrapper.FieldType.String:
                    input.contentType = TMP_InputField.ContentType.Standard;
                    break;
                case FieldWrapper.FieldType.Bool:
                    // A Bool row is display-only: the input is made non-interactable, so the value
                    // changes only through BoolTrigger.
                    input.contentType = TMP_InputField.ContentType.Name;
                    input.interactable = false;
                    break;
            }
            UpdateText();
        }

        public virtual void UpdateText() {
            // The null-conditional operator leaves the text null when the value is null, for
            // example a string field holding null.
            input.text = field.Value?.ToString();
        }

        public virtual void FillValue() {
            var value = fieldInfo.GetValue(target);
            // The row type comes from the current value's runtime type, or from the declared
            // field type when the value is null.
            field.fieldType = GetFieldType(value != null ? value.GetType() : fieldInfo.FieldType);
            field.FillValue(target);
        }
        /// <summary>
        /// Writes the field twice: once through the wrapper, then again through the stored
        /// FieldInfo with the same value; then calls onValueSet.
        /// </summary>
        public virtual void SetValue() {
            field.SetValue(target);
            fieldInfo.SetValue(target, field.Value);
            onValueSet?.Invoke();
        }

        public void BoolTrigger() {
            if (field.fieldType == FieldWrapper.FieldType.Bool) {
                // The text comes from bool.ToString as "True" or "False". If parsing fails, res is
                // false and the toggle sets the value to true.
                bool.TryParse(input.text, out bool res);
                field.fieldValue.boolValue = !res;
                SetValue();
                UpdateText();
            }
        }
        public void OnEndEdit(string value) {
            switch (field.fieldType) {
                case FieldWrapper.FieldType.Int:
                    // int.TryParse sets its output to 0 on failure, so text such as "abc" stores
                    // 0. float.TryParse below behaves the same way and uses the current culture.
                    int.TryParse(value, out int intValue);
                    field.fieldValue.intValue = intValue;
                    break;
                case FieldWrapper.FieldType.Float:
                    float.TryParse(value, out float floatValue);
                    field.fieldValue.floatValue = floatValue;
                    break;
                case FieldWrapper.FieldType.String:
                    field.fieldValue.stringValue = value;
                    break;
                // Bool and Object kinds leave the wrapper unchanged, but SetValue below still runs
                // and rewrites the current value.
                default: {
                    break;
                }
            }

            SetValue();
        }

        /// <summary>
        /// For example, long maps to Int, double maps to Float and string maps to String. An enum
        /// gives the code of its underlying integer type. Codes such as Byte, Char or Object fall
        /// through to Int.
        /// </summary>
        protected FieldWrapper.FieldType GetFieldType(System.Type fieldType) {
            var code = System.Type.GetTypeCode(fieldType);

            switch (code) {
                case System.TypeCode.Int16:
                case System.TypeCode.UInt16:
                case System.TypeCode.Int32:
                case System.TypeCode.UInt32:
                case System.TypeCode.Int64:
                case System.TypeCode.UInt64:
                    return FieldWrapper.FieldType.Int;
                case System.TypeCode.Single:
                case System.TypeCode.Double:
                case System.TypeCode.Decimal:
                    return FieldWrapper.FieldType.Float;
                case System.TypeCode.String:
                    return FieldWrapper.FieldType.String;
                case System.TypeCode.Boolean:
                    return FieldWrapper.FieldType.Bool;
                default:
                    return FieldWrapper.FieldType.Int;
            }
        }
    }
}
