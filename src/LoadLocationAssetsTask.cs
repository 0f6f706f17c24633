/*
 * Applies sprites from a location bundle to the scene renderers listed in the collected location
 * parts. When bundles are disabled, Do completes at once. Otherwise it requests the bundle and
 * waits for a later call, or, once the bundle is loaded, assigns the sprites and completes. It
 * shows a loading screen only when the bundle is not cached.
 */
using UnityEngine;

public class LoadLocationAssetsTask : BaseLocationBundleAssetTask
{   
    public LoadLocationAssetsTask(string bundleName) : base(bundleName)
    {
    }

    public override bool IsLoadingScreenRequeired()
    {
        return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
    }

    public override void Do()
    {
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsBundlesDisabled())
        {
            // With bundles disabled no sprites are assigned; the task only reports completion.
            IsCompleted = true;
            return;
        }
                
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
        {
            PutGameObjects();
        }
        else
        {
            // IsCompleted stays false here, so the task finishes only when Do runs again after the
            // bundle has loaded.
            MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName);
        }
    }

    /// <summary>
    /// Walks part, then atlas, then sprite entry, then renderer. Each atlas is fetched from the
    /// bundle by spriteAtlasName and each sprite by its spritePath. A missing atlas, sprite or
    /// renderer is logged and skipped, so one bad entry does not stop the rest.
    /// </summary>
    private void PutGameObjects()
    {
        for (int locationCount = 0; locationCount < _locationAssets.Count; locationCount++)
        {            
            LocationAssetPart.LocationPart location = _locationAssets[locationCount];
            for (int atlasIndex = 0; atlasIndex < location.atlases.Count; atlasIndex++)
            {
                LocationAssetPart.LocationSpritesAtlas atlas = location.atlases[atlasIndex];
                SpriteAssetData spriteDataBase = MonoSingleton<AssetBundlesLoader>.Instance.GetLocationAtlasAsset<SpriteAssetData>(BundleName, atlas.spriteAtlasName);

                if (spriteDataBase == null)
                {
                    Debug.LogErrorFormat("{0}/{1} is null", BundleName, atlas.spriteAtlasName);
                    continue;
                }
                
                for (int spriteIndex = 0; spriteIndex < atlas.assets.Count; spriteIndex++)
                {
                    string currentSpriteName;
                    LocationAssetPart.LocationSprites spriteAsset = atlas.assets[spriteIndex];
                    currentSpriteName = spriteAsset.spritePath;
                    Sprite sprite = spriteDataBase.GetSprite(currentSpriteName);

                    if (sprite == null)
                    {
                        Debug.LogErrorFormat("{0}/{1}/{2} is null", BundleName, atlas.spriteAtlasName, currentSpriteName);
                        continue;
                    }

                    var spriteRenderers = atlas.assets[spriteIndex].spriteRenderers;                    
                    for (int rendererIndex = 0; rendererIndex < spriteRenderers.Count; rendererIndex++)
                    {
                        if(spriteRenderers[rendererIndex] == null)
                        {
                            Debug.LogErrorFormat("{0}/{1}/{2} is null", BundleName, atlas.spriteAtlasName, currentSpriteName);
                            continue;
                        }
                        spriteRenderers[rendererIndex].sprite = sprite;
                    }
                }
            }
        }

        // Completion is set even when entries were skipped, so such errors show only in the log.
        IsCompleted = true;
    }
}
