/*
 * Asset holding three editable lists of keyed constants, one each for ints, floats and strings.
 * Each list uses a closed subclass of KeyPair, so each value kind has its own concrete
 * serializable type.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Products/ConstantsStorage")]
public class ConstantsStorage : ScriptableObject
{
    [System.Serializable]
    public class KeyPair<T1, T2>
    {
        public T1 key;
        public T2 value;
    }

    [System.Serializable] public class KeyStringIntPair : KeyPair<string, int> { }
    [System.Serializable] public class KeyStringFloatPair : KeyPair<string, float> { }
    [System.Serializable] public class KeyStringStringPair : KeyPair<string, string> { }

    /// <summary>
    /// Keys are not checked for uniqueness here, and nothing in this class looks them up.
    /// </summary>
    public List<KeyStringIntPair> intValues = new List<KeyStringIntPair>();
    public List<KeyStringFloatPair> floatValues = new List<KeyStringFloatPair>();
    public List<KeyStringStringPair> stringValues = new List<KeyStringStringPair>();
}
