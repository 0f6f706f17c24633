/*
 * Edits the length of an array field through a TextMeshPro input. Init stores the field, its owner
 * and the array, then shows the field name and the current length. When editing ends, OnEndEdit
 * parses the text, builds a resized copy, writes it back to the owner by reflection, refreshes the
 * text and calls onResize. Init must run first, because OnEndEdit and UpdateText read the stored
 * fieldInfo, target and array.
 */
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
namespace ClassInspector {
    public class UIArrayLenghtInput : MonoBehaviour {
        public TMP_Text label;
        public TMP_InputField input;

        public FieldInfo fieldInfo;
        private object target;
        public System.Array array;
        public System.Action onResize;

        public void Init(FieldInfo fieldInfo, object target) {
            // The 'as' cast gives null when the field's value is not an array.
            array = fieldInfo.GetValue(target) as System.Array;
            Init(fieldInfo, target, array);
        }
        public void Init(FieldInfo fieldInfo, object target, System.Array array) {
            this.fieldInfo = fieldInfo;
            this.target = target;
            this.array = array;
            InitLabel();
            UpdateText();
        }
        public void InitLabel() {
            label.text = fieldInfo.Name;
        }

        public void UpdateText() {
            input.text = array.Length.ToString();
        }

        public void OnEndEdit(string value) {
            // Text that is not an integer is ignored and stays as typed. A negative number parses,
            // and Array.CreateInstance then throws ArgumentOutOfRangeException.
            if (int.TryParse(value, out int newMax)) {
                if (array.Length != newMax) {
                    Resize(ref array, newMax);

                    fieldInfo.SetValue(target, array);

                    UpdateText();
                    if(onResize != null) {
                        onResize();
                    }
                }
            }
        }

        /// <summary>
        /// Example: growing from 3 to 5 copies elements 0 to 2 and fills slots 3 and 4 with new
        /// values. Shrinking from 5 to 2 keeps only elements 0 and 1.
        /// </summary>
        private static void Resize(ref System.Array array, int newSize) {
            var arrtype = array.GetType().GetElementType();

            var newarr = System.Array.CreateInstance(arrtype, newSize);

            System.Array.Copy(array, newarr, System.Math.Min(array.Length, newarr.Length));

            if (array.Length < newarr.Length) {
                for (int i = array.Length; i < newarr.Length; i++) {
                    // Strings get string.Empty because string has no parameterless constructor for
                    // Activator.CreateInstance. Value types get their default value, and other
                    // classes get a new instance from their parameterless constructor.
                    if (arrtype == typeof(string))
                        newarr.SetValue(string.Empty, i);
                    else
                        newarr.SetValue(System.Activator.CreateInstance(arrtype), i);
                }
            }

            array = newarr;
        }
    }
}
