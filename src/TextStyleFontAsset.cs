/*
 * Assigns a font and material to a TextMeshPro element. When the fallback flag is set and the
 * "settings" bundle is not loaded, the fallback font and material are used. Otherwise the main
 * material gets the font's atlas if it has no texture. A font without an atlas takes the current
 * language's atlas from the bundle settings, and the element changes only when an atlas is
 * available.
 */
using UnityEngine;
using TMPro;

public class TextStyleFontAsset : TextStyleBase
{
    public TMP_FontAsset fontAsset;
    public Material material;
    public bool usefallback;
    public TMP_FontAsset fallbackFontAsset;
    public Material fallbackMaterial;
    private Material _editorMaterial;
    
    private TextStyleAtlassesSettings settings;
    
    public override void ApplyStyle(TMP_Text textElement)
    {
        if (usefallback && !IsFontBundlesLoaded())
        {
            ApplyFont(textElement, fallbackFontAsset, fallbackMaterial);
            return;
        }

        if (material.mainTexture == null)
        {
            material.mainTexture = fontAsset.atlas;
        }

        ApplyFont(textElement, fontAsset, material);
    }

    private void ApplyFont(TMP_Text textElement, TMP_FontAsset pFontAsset, Material pMat)
    {
        // The current language's atlas is loaded and copied onto this font, even when that entry
        // names a different font asset.
        if (pFontAsset.atlas == null && MonoSingleton<AssetBundlesLoader>.HasInstance
                                     && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded("settings"))
        {
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTextStyleAtlassesSettings();
            if (settings.CurrentAtlass.asset != null)
            {
                settings.CurrentAtlass.LoadAtlass();
                pFontAsset.atlas = settings.CurrentAtlass.asset.atlas;
            }
        }

        // Without an atlas the element keeps its font and material; a null material is skipped.
        if (pFontAsset.atlas != null)
        {
            textElement.font = pFontAsset;
            if (pMat != null)
            {
                pMat.mainTexture = pFontAsset.atlas;
                textElement.fontSharedMaterial = pMat;
            }
        }
    }

    private bool IsFontBundlesLoaded()
    {
        return MonoSingleton<AssetBundlesLoader>.HasInstance
               && MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(
                   "settings");
    }
}
