/*
 * On GetObject, loads the referenced asset synchronously and passes it to listeners of the
 * serializable OnGet event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.AssetBundlesScripts
{
    public class AssetBundleObjectGetComponent : MonoBehaviour
    {
        [System.Serializable]
        public class AssetBundleObjectGetter : UnityEvent<Object> { }
        public AssetBundleObject asset;

        public AssetBundleObjectGetter OnGet;

        public void GetObject()
        {
            OnGet.Invoke(asset.GetSource());
        }
    }
}
