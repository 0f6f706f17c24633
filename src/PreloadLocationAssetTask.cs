/*
 * Location task that completes at once. Its post-action starts loading the bundle only if it is
 * neither loaded nor cached.
 */
using UnityEngine;

public class PreloadLocationAssetTask : BaseLocationBundleAssetTask
{   
    public PreloadLocationAssetTask(string bundleName) : base(bundleName)
    {
    }

    public override void Do()
    {
        IsCompleted = true;
    }

    public override void DoPostAction()
    {
        AssetBundlesLoader loader = MonoSingleton<AssetBundlesLoader>.Instance;        
        if (loader.IsAssetBundleLoaded(BundleName) == false && loader.IsBundleCached(BundleName) == false)
        {
            loader.LoadAssetBundle(BundleName, false);
		}
	}
}
