/// <summary>
/// After the UI bundle loads, hands its asset named PopupDatabase to the main UI controller.
/// </summary>
public class LoadUIBundleTask : LoadInitialBundleTask
{
    public LoadUIBundleTask(string bundleName) : base(bundleName)
    {
    }

    public override void DoPostAction()
    {        
        base.DoPostAction();
        MonoSingleton<UIMainController>.Instance.popupDatabase = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<PopupDatabase>(BundleName, "PopupDatabase");
	}
}
