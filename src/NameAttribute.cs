/*
 * String-array attribute whose names are passed straight to its constructor.
 */
using UnityEngine;

public class NameAttribute : StringArrayAttribute {
    public NameAttribute(string[] names) {
        this.fieldNames = names;
    }
}
