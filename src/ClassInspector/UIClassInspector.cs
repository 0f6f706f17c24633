/*
 * Builds an editable UI for an object's public fields by reflection, taking rows from four pools:
 * input rows, array-length rows, array-element rows and labels. Repaint returns every row and
 * drops all write-backs, then draws either every declared public instance field or a named list.
 * DrawField picks the row kind from the field's type. Primitives and strings get one input. Arrays
 * get a length row plus element rows or nested objects. Anything else gets a label and a recursive
 * draw. Edits to struct copies reach their owners through the recorded write-back actions.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ClassInspector {
    /// <summary>
    /// Builds pooled UI rows for an object's public fields by reflection, recursing into nested
    /// objects and into array elements.
    /// </summary>
    public class UIClassInspector : MonoBehaviour {
        public UIFieldWrapperInput fieldTemplate;
        public UIArrayLenghtInput uiIntPropertyTemplate;
        public UIArrayPrimitiveInput primitiveArrayFieldTemplate;
        public UILabel label;
        public RectTransform root;

        /// <summary>
        /// Rows from these pools are parented under root; Awake creates the pools, so Init and
        /// Repaint need Awake to have run first.
        /// </summary>
        ObjectsPoolWithList<UIFieldWrapperInput> fieldsPool;
        ObjectsPoolWithList<UIArrayLenghtInput> arrayLengthPool;
        ObjectsPoolWithList<UIArrayPrimitiveInput> primitiveArrayFieldPool;
        ObjectsPoolWithList<UILabel> labelsPool;
        /// <summary>
        /// Struct values are drawn from boxed copies; these write each copy back to its owner,
        /// innermost first.
        /// </summary>
        System.Collections.Generic.List<System.Action> writeBacks = new System.Collections.Generic.List<System.Action>();

        public bool skipDefaultValues = false;

        protected object _target;
        protected string[] _fields;

        public void InitWithUnityObject(UnityEngine.Object target) {
            Init(target);
        }
        public void Init(object target) {
            this._target = target;
            this._fields = null;
            Repaint();
        }
        public void Init(object target, string[] fields) {
            this._target = target;
            this._fields = fields;
            Repaint();
        }
        public virtual void Awake() {
            fieldsPool = new ObjectsPoolWithList<UIFieldWrapperInput>(fieldTemplate, root, ElementPopAction, ElementPushAction);
            arrayLengthPool = new ObjectsPoolWithList<UIArrayLenghtInput>(uiIntPropertyTemplate, root, ElementPopAction, ElementPushAction);
            labelsPool = new ObjectsPoolWithList<UILabel>(label, root, ElementPopAction, ElementPushAction);
            primitiveArrayFieldPool = new ObjectsPoolWithList<UIArrayPrimitiveInput>(primitiveArrayFieldTemplate, root, ElementPopAction, ElementPushAction);
        }

        /// <summary>
        /// Moving each popped row to the last sibling keeps the rows under root in the order they
        /// are drawn.
        /// </summary>
        public void ElementPopAction(MonoBehaviour element) {
            element.transform.SetAsLastSibling();
            element.gameObject.SetActive(true);
        }
        public void ElementPushAction(MonoBehaviour element) {
            element.gameObject.SetActive(false);
        }

        public void DrawField(FieldInfo fieldInfo, object target, bool skipDefault = false) {
            // Primitives and strings each get a single input row.
            if (fieldInfo.FieldType.IsPrimitive || (fieldInfo.FieldType) == typeof(string)) {
                if (skipDefault) {
                    if (IsDefaultValue(fieldInfo, fieldInfo.GetValue(target))) {
                        return;
                    }
                }
                var input = fieldsPool.Pop();
                input.Init(fieldInfo, target);
                // After a primitive edit, the write-back chain copies any edited struct copies
                // back into their owners.
                input.onValueSet = WriteBack;
            } else if (fieldInfo.FieldType.IsArray) {
                System.Array array = fieldInfo.GetValue(target) as System.Array;
                if (array == null) {
                    return;
                }

                if (skipDefault) {
                    // With skipDefault, only empty arrays are hidden. Non-empty arrays are always
                    // drawn.
                    if (array.Length == 0) {
                        return;
                    }
                }

                var lenInput = arrayLengthPool.Pop();
                // The pooled row keeps the array, and the loops below read it from there.
                lenInput.Init(fieldInfo, target, array);
                // Changing the length writes it back to any struct holding the array, then redraws
                // the whole inspector, so the element rows match the new size.
                lenInput.onResize = () => { WriteBack(); Repaint(); };

                // The element type decides the branch. For example, an int[] gets one input row
                // per index, while an array of a struct gets a nested draw per element.
                System.Type arrtype = lenInput.array.GetType().GetElementType();

                if (arrtype.IsPrimitive || arrtype.Equals(typeof(string)))
                    for (int i = 0; i < lenInput.array.Length; i++) {
                        DrawPrimitiveArrayField(lenInput.array, i);
                    }
                else
                    for (int i = 0; i < lenInput.array.Length; i++) {
                        object item = lenInput.array.GetValue(i);
                        // Non-primitive array elements are drawn as nested objects, with no
                        // per-element label.
                        DrawObject(item);
                        if (arrtype.IsValueType) {
                            // The loop counter is copied because a lambda capturing the for
                            // variable itself would see its final value; item is already a fresh
                            // variable each iteration.
                            int index = i;
                            writeBacks.Add(() => array.SetValue(item, index));
                        }
                    }

            } else if (fieldInfo.FieldType.IsClass || !fieldInfo.FieldType.IsPrimitive) {
                if (skipDefault) {
                    if (IsDefaultValue(fieldInfo, fieldInfo.GetValue(target))) {
                        return;
                    }
                }
                var lb = labelsPool.Pop();
                lb.Init(fieldInfo.Name);

                object value = fieldInfo.GetValue(target);
                DrawObject(value);
                if (fieldInfo.FieldType.IsValueType) {
                    // value is a boxed copy for structs, so edits made inside it only reach target
                    // when this action runs.
                    writeBacks.Add(() => fieldInfo.SetValue(target, value));
                }
            }
        }
        /// <summary>
        /// DeclaredOnly leaves out inherited fields. Nested objects reached from DrawField are
        /// drawn with skipDefault false, because it is not passed on.
        /// </summary>
        public void DrawObject(object target, bool skipDefault = false) {
            System.Type type = target.GetType();

            var fields = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
            foreach (var field in fields) {
                DrawField(field, target, skipDefault);
            }
        }
        /// <summary>
        /// Draws only the named fields, in the order given.
        /// </summary>
        private void DrawObject(object target, string[] fields, bool skipDefault) {
            System.Type type = target.GetType();

            foreach (string item in fields) {
                // GetField with its default binding finds only public fields, so each name must
                // match one exactly.
                DrawField(type.GetField(item), target, skipDefault);
            }
        }

        private void DrawPrimitiveArrayField(object target, int index) {
            var uiField = primitiveArrayFieldPool.Pop();
            // The element row ignores the FieldInfo and edits the array slot directly.
            uiField.Init(null, target, index);
        }

        public void Clear() {
            fieldsPool.Clear();
            arrayLengthPool.Clear();
            labelsPool.Clear();
            primitiveArrayFieldPool.Clear();
            // Write-backs hold closures over the previous targets, so they are dropped with the
            // rows and rebuilt by the next draw.
            writeBacks.Clear();
        }

        /// <summary>
        /// Runs the actions in the order they were added.
        /// </summary>
        private void WriteBack() {
            foreach (var writeBack in writeBacks) {
                writeBack();
            }
        }

        public void Repaint() {
            // Every pooled row is returned before drawing, so repeated repaints reuse the same UI
            // objects.
            Clear();
            if (_target == null) {
                return;
            }
            if (_fields != null) {
                DrawObject(_target, _fields, skipDefaultValues);
            } else {
                DrawObject(_target, skipDefaultValues);
            }
        }

        /// <summary>
        /// Null counts as default. A field without DefaultValueAttribute also counts as default,
        /// because the ?? true applies.
        /// </summary>
        public virtual bool IsDefaultValue(FieldInfo field, object value) {
            if (value == null) {
                return true;
            }
            var defValue = DefaultValue(field);
            // For a field marked [DefaultValue(0)], a value of 0 counts as default and 5 does not.
            // The attribute's type must match the field's, because a boxed int 0 does not equal a
            // boxed 0f.
            return defValue?.Equals(value) ?? true;
        }

        public object DefaultValue(FieldInfo field) {
            var attribs = field.GetCustomAttributes(typeof(System.ComponentModel.DefaultValueAttribute), false);
            // Only the first DefaultValueAttribute found is used.
            if (attribs.Count() > 0) {
                return (attribs.First() as System.ComponentModel.DefaultValueAttribute).Value;
            }
            return null;
        }
    }
}
