/// <summary>
/// Base for one bundle loading step keyed by BundleName. Subclasses do the work in Do and set
/// IsCompleted. The default checks ask the shared AssetBundlesLoader about caching, streaming
/// assets and size.
/// </summary>
public abstract class BaseBundleAssetTask
{
    public string BundleName { get; private set; }
    public bool IsCompleted { get; protected set; }
    
    public BaseBundleAssetTask(string bundleName)
    {
        BundleName = bundleName;
    }
    
    public abstract void Do();

    public virtual bool IsLoadingScreenRequeired()
    {
        return false;
    }

    /// <summary>
    /// True only when the bundle is neither cached nor shipped in streaming assets.
    /// </summary>
    public virtual bool IsNeedToDownload()
    {
        return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName) && !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleInStreamingAssets(BundleName);
    }

    public virtual int GetBundleSize()
    {
        return MonoSingleton<AssetBundlesLoader>.Instance.GetBundleSize(BundleName);
    }

    public virtual void DoPostAction()
    {
        //none
    }
}
