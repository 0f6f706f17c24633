/// <summary>
/// Makes the event part available only when every asset bundle named in bundles is already loaded;
/// OnInit does nothing.
/// </summary>
public class BundlePart : InGameEvents.BaseEventPart
{
    public string[] bundles;

    public override void OnInit()
    {
    }

    public override bool IsAvailable
    {
        get
        {
            // An empty bundles array makes the part available.
            foreach (string bundleName in bundles)
            {
                if (!MonoSingleton<AssetBundlesLoader>.Instance.IsAssetBundleLoaded(bundleName))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
