/*
 * Marker PropertyAttribute for fields, at most once per field, holding no data.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field, AllowMultiple=false, Inherited=true)]
public class ResizableTextAttribute : PropertyAttribute
{
}
