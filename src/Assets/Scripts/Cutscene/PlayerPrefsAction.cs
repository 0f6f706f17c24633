/*
 * Writes or deletes one PlayerPrefs key and finishes at once. With remove set, the key is deleted
 * and the value fields are ignored. Otherwise fieldType picks which one of intValue, floatValue or
 * stringValue is stored under key.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    public class PlayerPrefsAction : ActionNode
    {
        public string key;
        public FieldType fieldType;
        public int intValue;
        public float floatValue;
        public string stringValue;
        [Space]
        public bool remove;

        public override void Start()
        {
            // remove takes precedence over fieldType.
            if (remove)
            {
                PlayerPrefs.DeleteKey(key);
            }
            else
            {
                switch (fieldType)
                {
                    case FieldType.Int:
                        PlayerPrefs.SetInt(key, intValue);
                        break;
                    case FieldType.Float:
                        PlayerPrefs.SetFloat(key, floatValue);
                        break;
                    case FieldType.String:
                        PlayerPrefs.SetString(key, stringValue);
                        break;
                }
            }

            Finish();
        }

        /// <summary>
        /// Each value chooses the PlayerPrefs setter and the field it reads.
        /// </summary>
        public enum FieldType
        {
            Int,
            Float,
            String
        }
    }
}
