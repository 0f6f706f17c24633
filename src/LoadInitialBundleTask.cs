/*
 * Default bundle task. Each Do call completes the task if the bundle is already loaded; otherwise
 * it asks the loader to load it, so completion needs a later call. It wants a loading screen when
 * the bundle is not cached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadInitialBundleTask : BaseBundleAssetTask
{
    public LoadInitialBundleTask(string bundleName) : base(bundleName)
    {

    }

    public override bool IsLoadingScreenRequeired()
    {
        return !MonoSingleton<AssetBundlesLoader>.Instance.IsBundleCached(BundleName);
    }

    public override void Do()
    {
        if(MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(BundleName))
        {
            IsCompleted = true;
        }
        else
        {
            MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundle(BundleName);
        }
    }
}
