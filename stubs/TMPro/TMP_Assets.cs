// Stand-in for TextMesh Pro's assets: TMP_Asset, TMP_FontAsset (its material and the characters it holds) and
// TMP_ColorGradient. No glyphs or atlases exist.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public enum AtlasPopulationMode
    {
        Static = 0,
        Dynamic = 1
    }

    [Serializable]
    public class TMP_Asset : ScriptableObject
    {
        public int hashCode;
        public Material material;
        public int materialHashCode;
    }

    [Serializable]
    public class TMP_FontAsset : TMP_Asset
    {
        // The Unicode values of the characters in the font's character table.
        [SerializeField] private List<uint> m_CharacterTable = new List<uint>();
        // A dynamic font adds any printable character from its source font on demand.
        [SerializeField] private AtlasPopulationMode m_AtlasPopulationMode = AtlasPopulationMode.Dynamic;
        [SerializeField] private List<TMP_FontAsset> m_FallbackFontAssetTable = new List<TMP_FontAsset>();

        // The glyph atlas texture (an old-style font asset keeps one; the game sets it from its own settings).
        public Texture2D atlas;

        public AtlasPopulationMode atlasPopulationMode
        {
            get { return m_AtlasPopulationMode; }
            set { m_AtlasPopulationMode = value; }
        }

        public List<TMP_FontAsset> fallbackFontAssetTable
        {
            get { return m_FallbackFontAssetTable; }
            set { m_FallbackFontAssetTable = value; }
        }

        public bool HasCharacter(int character)
        {
            return HasCharacter((uint)character, false);
        }

        public bool HasCharacter(char character)
        {
            return HasCharacter((uint)character, false);
        }

        public bool HasCharacter(char character, bool searchFallbacks)
        {
            return HasCharacter((uint)character, searchFallbacks);
        }

        private bool HasCharacter(uint unicode, bool searchFallbacks)
        {
            if (m_CharacterTable != null && m_CharacterTable.Contains(unicode)) return true;
            // In TextMesh Pro a character counts only once it is in the font's character table;
            // here a dynamic font also reports every non-control character up to U+10FFFF as
            // present, with no source font behind it.
            if (m_AtlasPopulationMode == AtlasPopulationMode.Dynamic && unicode <= 0x10FFFF && !char.IsControl((char)unicode)) return true;
            if (searchFallbacks && m_FallbackFontAssetTable != null)
                foreach (var f in m_FallbackFontAssetTable)
                    if (f != null && f != this && f.HasCharacter(unicode, false)) return true;
            return false;
        }

        public bool HasCharacters(string text)
        {
            if (text == null) return false;
            foreach (char c in text)
                if (!HasCharacter(c)) return false;
            return true;
        }

        public bool HasCharacters(string text, out List<char> missingCharacters)
        {
            missingCharacters = new List<char>();
            if (text == null) return false;
            foreach (char c in text)
                if (!HasCharacter(c)) missingCharacters.Add(c);
            return missingCharacters.Count == 0;
        }
    }

    [Serializable]
    public class TMP_ColorGradient : ScriptableObject
    {
        public ColorMode colorMode = ColorMode.FourCornersGradient;
        public Color topLeft = Color.white;
        public Color topRight = Color.white;
        public Color bottomLeft = Color.white;
        public Color bottomRight = Color.white;

        public TMP_ColorGradient()
        {
        }

        public TMP_ColorGradient(Color color)
        {
            topLeft = color;
            topRight = color;
            bottomLeft = color;
            bottomRight = color;
        }

        public TMP_ColorGradient(Color color0, Color color1, Color color2, Color color3)
        {
            topLeft = color0;
            topRight = color1;
            bottomLeft = color2;
            bottomRight = color3;
        }
    }
}
