/*
 * Avatar reward source: granting records the product Id once in the stored custom data, and the
 * balance is fixed at 1.
 */
using UnityEngine;
using Assets.Scripts.Core;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Sources/AvatarSource")]
    public class AvatarSource : ProductSource
    {
        #region Fields
        [SerializeField] protected AssetBundleGameObject _prefab; 
        #endregion
        
        
        #region Methods
        public override UIBaseProduct GetUI()
        {
            // The prefab's own GameObject is tried first; Unity's implicit bool sends a missing or
            // destroyed object on to a lookup by prefab name under the reward prefabs folder.
            var sourcePrefabTyped = _prefab.GetSource();
            if (sourcePrefabTyped)
                return sourcePrefabTyped.GetComponent<UIBaseProduct>();

            var objInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, _prefab.name);
            return objInManager ? objInManager.GetComponent<UIBaseProduct>() : null;
        }

        public override void DoAction(int count)
        {
            if (string.IsNullOrEmpty(Id))
                return;

            // Count is ignored; the Contains check keeps the Id from being added twice when the
            // avatar is granted again.
            if (!MonoSingleton<StorageController>.Instance.data.customData.s.Contains(Id))
            {
                MonoSingleton<StorageController>.Instance.data.customData.s.Add(Id);
            }
        }

        public override int GetProductBalance() => 1;
        #endregion
    } 
}
