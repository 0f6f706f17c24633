/*
 * Holds per-language font atlas textures kept in asset bundles. The static helpers fetch these
 * settings from the loaded "settings" bundle. They then either report whether a language has an
 * entry or load that entry's texture into its font asset and material. CurrentAtlass picks the
 * entry for the current language, and GetEditorMaterial caches one copy of each material by
 * instance ID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/TextStyles/TextStyleAtlassesSettings")]
public class TextStyleAtlassesSettings : ScriptableObject
{
    public List<TextStyleAtlass> atlasses = new List<TextStyleAtlass>();
    private Dictionary<int, Material> _editorMaterials = new Dictionary<int, Material>();

    /// <summary>
    /// Because entries are structs, a language with no entry yields a default entry whose asset is
    /// null.
    /// </summary>
    public TextStyleAtlass CurrentAtlass => atlasses.Find((x) => x.code == Language.CurrentLanguage());

    /// <summary>
    /// False when the loader, the "settings" bundle or the settings object is missing.
    /// </summary>
    public static bool NeedToLoadAtlasses(LanguageCode code)
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance
            && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            TextStyleAtlassesSettings settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyleAtlassesSettings();

            if (settings)
            {
                return settings.CheckToLoadAtlasses(code);
            }
        }

        return false;
    }

    public static void TryLoadAtlasses(LanguageCode code)
    {
        if (MonoSingleton<AssetBundlesLoader>.HasInstance
            && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            TextStyleAtlassesSettings settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyleAtlassesSettings();

            if (settings)
            {
                settings.LoadAtlasses(code);
            }
        }
    }

    /// <summary>
    /// True when any entry has the code; nothing is loaded.
    /// </summary>
    public bool CheckToLoadAtlasses(LanguageCode code)
    {
        for (int i = 0; i < atlasses.Count; i++)
        {
            if (atlasses[i].code == code)
            {
                return true;
            }
        }

        return false;
    }

    public void LoadAtlasses(LanguageCode code)
    {
        for (int i = 0; i < atlasses.Count; i++)
        {
            TextStyleAtlass atlass = atlasses[i];

            // Only the first entry with the code is loaded, and later duplicates are skipped.
            if (atlass.code == code)
            {
                atlasses[i].LoadAtlass();
                break;
            }
        }
    }

    /// <summary>
    /// A copy is made once per source material and then reused; the cache is a private dictionary,
    /// so it is not serialized with the asset.
    /// </summary>
    public Material GetEditorMaterial(Material material)
    {
        int materialId = material.GetInstanceID();

        if (!_editorMaterials.ContainsKey(materialId))
        {
            _editorMaterials.Add(materialId, GameObject.Instantiate(material));
        }


        return _editorMaterials[materialId];
    }

    
}

[Serializable]
public struct TextStyleAtlass
{
    public LanguageCode code;
    public TMPro.TMP_FontAsset asset;
    public string atlassPath;
    [AssetBundle("atlassGUID")]
    public string atlassBundle;
    public string atlassName;
    
    
    public void LoadAtlass()
    {
      

        var atlass = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAsset<Texture2D>(atlassBundle,atlassPath);

        // A missing texture leaves the font asset and its material untouched.
        if (atlass)
        {
            asset.atlas = atlass;
            asset.material.mainTexture = atlass;
        }
    }
}
