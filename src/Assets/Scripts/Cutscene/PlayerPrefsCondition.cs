/*
 * Test condition that reads a PlayerPrefs entry of the chosen field type in GetState and checks
 * whether it equals the configured value; the result is inverted when equal is false.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Other/Test")]
    public class PlayerPrefsCondition : ConditionNode
    {
        public string key;
        public FieldType fieldType;
        public int intValue;
        public float floatValue;
        public string stringValue;
        public bool equal = true;

        public override bool GetState()
        {
            // Each matching case returns true when the comparison result agrees with equal.
            switch (fieldType)
            {
                case FieldType.Int:
                    // Unity returns 0 for a missing Int or Float key, so a configured 0 also
                    // matches an absent key.
                    return (PlayerPrefs.GetInt(key) == intValue) == equal;
                case FieldType.Float:
                    return (PlayerPrefs.GetFloat(key) == floatValue) == equal;
                case FieldType.String:
                    return PlayerPrefs.GetString(key).Equals(stringValue) == equal;
            }

            // An unhandled field type returns !equal, as if the comparison had failed.
            return !equal;
        }

        public enum FieldType
        {
            Int,
            Float,
            String,
        }
    }
}
