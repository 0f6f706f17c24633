/*
 * FieldWrapper names one field and holds a value for it in FieldValue, which has one slot per
 * kind; FieldType chooses the slot that GetValue and SetValue use. SetValue and FillValue reach
 * the target's public field by name through reflection: SetValue writes the stored value out, and
 * FillValue reads the field's current value in. EqualValue and MoreValue compare two wrappers, and
 * both return false when the kinds differ. FieldWrapperAttribute collects the public instance
 * fields declared directly on a type, along with their names, plus a hideValue flag.
 */
using System;
using System.Linq;
using System.Reflection;
using Match3Engine.NewCreator;
using UnityEngine;

[System.Serializable]
public struct FieldWrapper {
    public string fieldName;
    public FieldType fieldType;
    public FieldValue fieldValue;

    /// <summary>
    /// A struct target is boxed for the call, so the reflection write changes the box. The cast
    /// back to T returns that updated copy, while the caller's original variable stays unchanged.
    /// </summary>
    public T SetValue<T>(object target) {
        return (T)SetValue(target);
    }

    public object SetValue(object target) {
        Type type = target.GetType();
        // GetField without flags matches public fields only. An unmatched fieldName leaves info
        // null.
        var info = type.GetField(fieldName);
        info.SetValue(target, fieldValue.GetValue(fieldType));
        return target;
    }
    public void FillValue(object target) {
        Type type = target.GetType();
        var info = type.GetField(fieldName);
        object value = info.GetValue(target);
        fieldValue.SetValue(fieldType, value);
    }
    /// <summary>
    /// Because FieldWrapper is a struct, 'this' is copied: the receiver keeps its old value and
    /// only the returned copy is filled.
    /// </summary>
    public FieldWrapper TargetValue(object target) {
        var wr = this;
        wr.FillValue(target);
        return wr;
    }

    public object Value {
        get {
            return fieldValue.GetValue(fieldType);
        }
    }

    /// <summary>
    /// Object values are compared with ==, which means reference equality for object.
    /// </summary>
    public static bool EqualValue(FieldWrapper x, FieldWrapper y) {
        if (x.fieldType != y.fieldType) {
            return false;
        }
        switch (x.fieldType) {
            case FieldType.Int:
                return x.fieldValue.intValue == y.fieldValue.intValue;
            case FieldType.Float:
                return x.fieldValue.floatValue == y.fieldValue.floatValue;
            case FieldType.String:
                return x.fieldValue.stringValue == y.fieldValue.stringValue;
            case FieldType.Bool:
                return x.fieldValue.boolValue == y.fieldValue.boolValue;
            case FieldType.Object:
                return x.fieldValue.objectValue == y.fieldValue.objectValue;
            default:
                return false;
        }
    }
    /// <summary>
    /// Only Int and Float have an order. For the other kinds, neither MoreValue(x, y) nor
    /// MoreValue(y, x) is true.
    /// </summary>
    public static bool MoreValue(FieldWrapper x, FieldWrapper y) {
        if (x.fieldType != y.fieldType) {
            return false;
        }
        switch (x.fieldType) {
            case FieldType.Int:
                return x.fieldValue.intValue > y.fieldValue.intValue;
            case FieldType.Float:
                return x.fieldValue.floatValue > y.fieldValue.floatValue;
            case FieldType.String:
                return false;
            case FieldType.Bool:
                return false;
            case FieldType.Object:
                return false;
            default:
                return false;
        }
    }

    [System.Serializable]
    public struct FieldValue {
        public object objectValue;
        public int intValue;
        public float floatValue;
        public string stringValue;
        public bool boolValue;

        public object GetValue(FieldType type) {
            switch (type) {
                case FieldType.Int:
                    return intValue;
                case FieldType.Float:
                    return floatValue;
                case FieldType.String:
                    return stringValue;
                case FieldType.Bool:
                    return boolValue;
                case FieldType.Object:
                    // The Object slot goes through DeepClone both when it is stored and when it is
                    // read.
                    return objectValue.DeepClone();
                default:
                    return null;
            }
        }
        /// <summary>
        /// These casts unbox to the exact type. A boxed double passed for Float, or a boxed long
        /// passed for Int, throws InvalidCastException.
        /// </summary>
        public void SetValue(FieldType type, object value) {
            switch (type) {
                case FieldType.Int:
                    intValue = (int)value;
                    break;
                case FieldType.Float:
                    floatValue = (float)value;
                    break;
                case FieldType.String:
                    stringValue = (string)value;
                    break;
                case FieldType.Bool:
                    boolValue = (bool)value;
                    break;
                case FieldType.Object:
                    objectValue = value.DeepClone();
                    break;
            }
        }
    }

    /// <summary>
    /// Unity serializes enum fields by their integer value, so reordering these entries changes how
    /// saved wrappers load.
    /// </summary>
    public enum FieldType {
        Int, Float, String, Bool, Object
    }
}

public class FieldWrapperAttribute : PropertyAttribute {
    public System.Type type;
    public FieldInfo[] fields;
    public string[] fieldNames;

    public bool hideValue = false;

    public FieldWrapperAttribute(Type type, bool hideValue = false) {
        this.type = type;
        this.hideValue = hideValue;
        // DeclaredOnly leaves out fields inherited from base types.
        fields = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
        fieldNames = fields.Select(x => x.Name).ToArray();
    }
}
