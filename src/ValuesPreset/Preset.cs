/*
 * Base types for assets that copy values into and out of a T; PresetSO is their shared non-generic
 * ScriptableObject base.
 */
using UnityEngine;

namespace ValuesPreset
{
    public abstract class Preset<T> : PresetSO where T : Object
    {
        public abstract void SetValues( T target );
        public abstract void GetValues( T source );
    }

    public abstract class PresetSO : ScriptableObject
    {
    }
}
