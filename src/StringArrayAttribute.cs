/*
 * Base property attribute carrying a string array of field names.
 */
using UnityEngine;

public class StringArrayAttribute : PropertyAttribute {
    public string[] fieldNames;
}
