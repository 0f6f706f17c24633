/// <summary>
/// Task to unload bundle.
/// </summary>
public class UnloadBundleTask : BaseBundleAssetTask
{
    /// <summary>
    /// Initializes a new instance of the <see cref="UnloadBundleTask"/> class.
    /// </summary>
    /// <param name="bundleName">Bundle name.</param>
    public UnloadBundleTask(string bundleName) : base(bundleName)
    {
    }

    /// <summary>
    /// Task action.
    /// </summary>
    public override void Do()
    {
        // Unload bandle, if loaded.
        if (MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
        {
            // Logging happens only when something is really unloaded, so the log lists actual
            // unloads.
            UnityEngine.Debug.LogFormat("<color=pink>Unload {0} Bundle</color>", BundleName);
            MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(BundleName);
        }

        // Completion is set even when the bundle was not loaded, so unloading twice or unloading
        // an unknown name never stalls the task queue.
        IsCompleted = true;
    }
}
