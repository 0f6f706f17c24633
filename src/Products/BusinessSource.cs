/*
 * Business reward source: granting looks up a business item by the configured name through
 * GameController's BuildManager and switches it to the AvailableFree state. The count is ignored
 * and the balance is always 1; the UI prefab resolves the same way as in the other sources.
 */
using UnityEngine;

namespace Products
{
    [CreateAssetMenu(menuName = "Products/Sources/BusinessSource")]
    public class BusinessSource : ProductSource
    {
        #region Fields
        [SerializeField] protected string m_BusinessName;
        [SerializeField] protected AssetBundleGameObject m_Prefab; 
        #endregion

        #region Properties
        public string BusinessName => m_BusinessName;
        #endregion
        
        #region Methods
        public override UIBaseProduct GetUI()
        {
            GameObject _SourcePrefabTyped = m_Prefab.GetSource();
            if (_SourcePrefabTyped)
                return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

            GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
            return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
        }

        public override void DoAction(int count)
        {
            // The configured business name is passed as the item id, so it has to match a
            // BuildManager item id.
            Business.BusinessItem button = MonoSingleton<GameController>.Instance.BuildManager.GetItemById(m_BusinessName);
            button.CurrentState = Business.BusinessItem.State.AvailableFree;
        }

        public override int GetProductBalance() => 1;
        #endregion
    } 
}
