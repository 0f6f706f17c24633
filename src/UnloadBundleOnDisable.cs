/// <summary>
/// Unloads the named asset bundle through AssetBundlesLoader whenever the component is disabled,
/// passing unloadAllLoadedObjects, which defaults to true.
/// </summary>
public class UnloadBundleOnDisable : UnityEngine.MonoBehaviour
{
    public string bundleName;
    public bool unloadAllLoadedObjects = true;
    private void OnDisable()
    {
        MonoSingleton<AssetBundlesLoader>.Instance.UnloadAssetBundle(bundleName, unloadAllLoadedObjects);
    }
}
