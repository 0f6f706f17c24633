using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One sheet of texts in one language (file "&lt;LANG&gt;_&lt;sheet&gt;").
/// </summary>
public class LanguageAsset : ScriptableObject
{
    [Serializable]
    public class Entry
    {
        public string key;
        public string text;
    }

    public List<Entry> entries = new List<Entry>();

    /// <summary>
    /// The texts by key; a repeated key keeps its last text.
    /// </summary>
    public Dictionary<string, string> ToDictionary()
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        for (int i = 0; i < entries.Count; i++)
        {
            if (entries[i] != null && entries[i].key != null)
            {
                dictionary[entries[i].key] = entries[i].text;
            }
        }
        return dictionary;
    }
}
