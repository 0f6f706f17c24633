/// <summary>
/// Task to reload bundle asset tasks.
/// </summary>
public class ReloadBundleAssetTask : BaseLocationBundleAssetTask
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ReloadBundleAssetTask"/> class.
    /// </summary>
    /// <param name="bundleName">Bundle name.</param>
    public ReloadBundleAssetTask(string bundleName) : base(bundleName)
    {
        // Any loaded copy is unloaded at construction so that Do always loads a fresh one; the
        // task completes on the first Do call after the loader reports the bundle loaded.
        if(MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName))
            MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(bundleName);
    }

    /// <summary>
    /// Task action.
    /// </summary>
    public override void Do()
    {
        // Do is polled repeatedly: the first calls start the load, and a later call sees the
        // bundle loaded and marks completion.
        if(MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
            IsCompleted = true;
        else
            MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName);
    }
}
