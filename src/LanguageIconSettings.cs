/*
 * Asset that pairs language codes with the sprites used as their icons, kept as a list edited in
 * the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/Language/LanguageIconSettings")]
public class LanguageIconSettings : ScriptableObject
{
    [System.Serializable]
    public struct LanguageIcon
    {
        public LanguageCode code;
        public Sprite icon;
    }

    public List<LanguageIcon> icons = new List<LanguageIcon>();
}
