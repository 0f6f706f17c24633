/*
 * Serializable float range; GetRandom returns UnityEngine.Random.Range(min, max), which for floats
 * can return either end.
 */
using System;

namespace Passers
{
    [Serializable]
    public struct MinMaxValue
    {
        public float min;
        public float max;

        public MinMaxValue(float minValue, float maxValue)
        {
            min = minValue;
            max = maxValue;
        }

        public float GetRandom()
        {
            return UnityEngine.Random.Range(min, max);
        }
    }
}
