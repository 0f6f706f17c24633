/*
 * True when the mask already has bit 1 << layer set, for example value 8 for layer 3.
 */
using UnityEngine;


public static class UnityExtensions
{
    public static bool Contains( this LayerMask mask, int layer)
    {
        return ( mask.value == ( mask.value | ( 1 << layer ) ) );
    }
}
