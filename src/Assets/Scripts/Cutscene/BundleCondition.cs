
/*
 * Update sets the state true when the named asset bundle's loaded status equals the loaded flag.
 */
namespace Assets.Scripts.Cutscene
{
    public class BundleCondition : ConditionNode
    {
        [AssetBundle]
        public string bundleName;
        public bool loaded = true;

        public override void Update()
        {
            bool state = AssetBundlesLoader.Instance.IsAssetBundleLoaded(bundleName);
            _state = loaded == state;
        }
    }    
}
