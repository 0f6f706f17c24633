/// <summary>
/// Reports itself available only when every listed bundle is loaded. An empty list counts as
/// available.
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
            string[] array = bundles;
            foreach (string bundleName in array)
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
