/// <summary>
/// Task to unload location assets.
/// </summary>
public class UnloadLocationAssetTask : BaseLocationBundleAssetTask
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UnloadLocationAssetTask"/> class.
    /// </summary>
    /// <param name="bundleName">Bundle name.</param>
    public UnloadLocationAssetTask(string bundleName) : base(bundleName)
    {
    }

    /// <summary>
    /// Clears location sprites and unloads the bundle.
    /// </summary>
    public override void Do()
    {
        // Every sprite reference held by renderers in this location is cleared before the bundle
        // goes, so no renderer keeps drawing a sprite from the released bundle.
        for (int i = 0; i < _locationAssets.Count; i++)
        {
            LocationAssetPart.LocationPart part = _locationAssets[i];
            for (int a = 0; a < part.atlases.Count; a++)
            {
                LocationAssetPart.LocationSpritesAtlas atlasPart = part.atlases[a];
                for (int j = 0; j < atlasPart.assets.Count; j++)
                {
                    var srs = atlasPart.assets[j].spriteRenderers;
                    for (int r = 0; r < srs.Count; r++)
                    {
                        srs[r].sprite = null;
                    }
                }
            }
        }

        // Unload bandle, if loaded.
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
            MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(BundleName, unloadAllLoadedObjects: false);
        // Objects already loaded stay in memory because unloadAllLoadedObjects is false; clearing
        // the renderer sprites above drops their references to them.
        IsCompleted = true;
    }
}
