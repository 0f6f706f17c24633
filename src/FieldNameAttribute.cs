/*
 * String-array attribute listing the names of the public instance fields declared directly on a
 * given type, without inherited ones.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class FieldNameAttribute : StringArrayAttribute {
    public System.Type type;
    public FieldNameAttribute(System.Type type) {
        this.type = type;
        FieldInfo[] fieldInfos = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public);
        fieldNames = fieldInfos.Select(x => x.Name).ToArray();
    }
}
