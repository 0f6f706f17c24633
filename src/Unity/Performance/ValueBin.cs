/*
 * Serializable pair of a float v and an int f.
 */
using System;

namespace Unity.Performance
{
    [Serializable]
    public struct ValueBin
    {
        public float v;
        public int f;
    }
}
