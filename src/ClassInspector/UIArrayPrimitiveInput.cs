/*
 * Edits one element of an array as a field row. Init takes the array itself as the target,
 * together with an element index. The row is labelled with the index, and the element is read into
 * the wrapper. SetValue writes the wrapper's value back into that array slot.
 */
using System.Reflection;
using TMPro;
using UnityEngine;

namespace ClassInspector {
    public class UIArrayPrimitiveInput : UIFieldWrapperInput {
        private int index;
        private System.Array targetArray;

        public void Init(FieldInfo fieldInfo, object target, int index) {
            this.index = index;
            this.targetArray = (System.Array)target;

            this.field.fieldName = index.ToString();
            FillValue();

            InitLabel();
            InitInputField();
        }
        public override void FillValue() {
            object value = targetArray.GetValue(index);
            // A null element falls back to the array's declared element type.
            field.fieldType = GetFieldType(value != null ? value.GetType() : targetArray.GetType().GetElementType());
            field.fieldValue.SetValue(field.fieldType, value);
        }
        public override void SetValue() {
            targetArray.SetValue(field.Value, index);
        }
    }
}
