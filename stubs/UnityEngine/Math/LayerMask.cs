// Stand-in for Unity's UnityEngine.LayerMask: a 32-bit mask of layers, interchangeable with int.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int m_Mask;

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
    }
}
