/*
 * Empty PropertyAttribute that holds no data; only its type marks a field.
 */
using UnityEngine;

public class SortingLayerAttribute : PropertyAttribute
{
}
