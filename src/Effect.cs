/*
 * Holds a list of effect parts and runs one action on every part of a given subtype, in list
 * order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Effect : MonoBehaviour
{
    public List<EffectPart> effectParts = new List<EffectPart>();

    public void Call<T>(Action<T> action) where T : EffectPart
    {
        for (int i = 0; i < effectParts.Count; ++i)
        {
            EffectPart current = effectParts[i];
            // Parts of other types are skipped, so Call<EffectPart> reaches all of them.
            if(current is T)
            {
                EventHelper.SafeCall<T>(action, current as T);
            }       
        }
    }
}
