/*
 * Extension methods that let a CompareType test an actual int or float against a threshold;
 * condition nodes call them as compareType.Compare(actual, threshold).
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public static class CompareTypeUtility
    {
        public static bool Compare(this CompareType type, int value, int to)
        {
            // Only Greater, Equal and Less are handled; any other value logs an error and yields
            // false.
            switch (type)
            {
                case CompareType.Greater: return value > to;
                case CompareType.Equal: return value == to;
                case CompareType.Less: return value < to;
                default:
                    Debug.LogError("Wrong CompareType");
                    return false;
            }
        }

        public static bool Compare(this CompareType type, float value, float to)
        {
            switch (type)
            {
                case CompareType.Greater: return value > to;
                // Float equality is exact, with no tolerance, so values that differ only by
                // rounding compare unequal.
                case CompareType.Equal: return value == to;
                case CompareType.Less: return value < to;
                default:
                    Debug.LogError("Wrong CompareType");
                    return false;
            }
        }
    }
}
