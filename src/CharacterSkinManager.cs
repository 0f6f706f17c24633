/*
 * Keeps a character's named skins and the name of the active one, switching skins by toggling each
 * skin renderer's GameObject. Lookups match by name and return the first match or null; SetSkin
 * hides the current skin, if any, before showing the new one.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CharacterSkinManager 
{
    public const string DEFAULT_SKIN_NAME = "default";

    [SerializeField]
    protected List<CharacterSkin> skins = new List<CharacterSkin>();
    public string currentSkin;

    public CharacterSkin GetSkin(string skinName)
    {
        return skins.Find(x => x.name == skinName);
    }

    public CharacterSkin GetFirstSkin()
    {
        return skins[0];
    }

    public CharacterSkin GetCurrentSkin()
    {
        return GetSkin(currentSkin);
    }

    public CharacterSkin SetSkin(string skinName)
    {
        CharacterSkin skin = GetSkin(skinName);
        return SetSkin(skin);
    }

    public CharacterSkin SetSkin(CharacterSkin skin)
    {
        CharacterSkin currSkin = GetCurrentSkin();

        if (currSkin != null)
            currSkin.Activate(false);

        // For an unknown skin, the skin that was just hidden is shown again and an error is
        // logged, so a character that had a visible skin keeps it; with no current skin either,
        // null is returned.
        if (skin == null && currSkin != null)
        {
            Debug.LogError("Set Default Skin");
            skin = currSkin;
        }

        if (skin != null)
        {
            skin.Activate(true);
            currentSkin = skin.name;
            return skin;
        }

        return currSkin;
    }

    public bool TrySetDefaultSkin(out CharacterSkin skin)
    {
        skin = null;
        if (skins.Count == 0)
            return false;

        // Prefers the skin named default, else the first in the list; the Count check above keeps
        // GetFirstSkin from indexing an empty list.
        skin = GetSkin(DEFAULT_SKIN_NAME);
        if(skin == null)
            skin = GetFirstSkin();

        if(skin != null)
        {
            SetSkin(skin);
            return true;
        }
        
        return false;
    }

    [System.Serializable]
    public class CharacterSkin
    {
        public string name;
        public Renderer skin;

        public void Activate(bool value)
        {
            skin.gameObject.SetActive(value);
        }
    }
}
