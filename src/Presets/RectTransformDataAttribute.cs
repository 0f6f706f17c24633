/*
 * A property attribute carrying a map from property names to display names, plus an optional type
 * string. The default constructor maps the RectTransform fields, renaming localEulerAngles to
 * rotation and localScale to scale; the other constructors take the map directly or as alternating
 * key and value strings.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
    public class RectTransformDataAttribute : PropertyAttribute
    {
        public Dictionary<string, string> propertiesNames;

        public string type = string.Empty;

        public RectTransformDataAttribute()
        {
            propertiesNames = new Dictionary<string, string>
            {
                {"anchoredPosition", "anchoredPosition"},
                {"sizeDelta", "sizeDelta"},
                {"anchorMin", "anchorMin"},
                {"anchorMax", "anchorMax"},
                {"pivot", "pivot"},
                {"localEulerAngles", "rotation"},
                {"localScale", "scale"},
            };
        }

        /// <summary>
        /// The given dictionary is stored as is, and type stays empty.
        /// </summary>
        public RectTransformDataAttribute(Dictionary<string, string> propertiesNames)
        {
            this.propertiesNames = propertiesNames;
        }

        public RectTransformDataAttribute(params string[] propertiesNames)
        {
            this.propertiesNames = new Dictionary<string, string>();
            // Strings are read as key, value pairs: ("pivot", "Pivot", "sizeDelta", "Size") gives
            // two entries, an odd count leaves the map empty, and a repeated key makes
            // Dictionary.Add throw.
            if (propertiesNames.Length % 2 == 0)
            {
                for (int i = 0; i < propertiesNames.Length; i += 2)
                {
                    this.propertiesNames.Add(propertiesNames[i], propertiesNames[i + 1]);
                }
            }
        }

        public RectTransformDataAttribute(string type, params string[] propertiesNames)
        {
            this.type = type;

            this.propertiesNames = new Dictionary<string, string>();
            if (propertiesNames.Length % 2 == 0)
            {
                for (int i = 0; i < propertiesNames.Length; i += 2)
                {
                    this.propertiesNames.Add(propertiesNames[i], propertiesNames[i + 1]);
                }
            }
        }
    }
}
