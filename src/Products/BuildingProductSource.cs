/*
 * Building skin reward: granting sets one named skin of one named building to a configured status
 * and refreshes the building's visuals with no transition. The count is ignored and the balance is
 * always 0; the UI comes from the prefab reference or from the RewardPrefabs lookup.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/BuildingSource")]
	public class BuildingProductSource : ProductSource
	{
		#region Fields
		[SerializeField] protected string buildingName;
		[SerializeField] protected string buildingSkinName;
		[SerializeField] protected Shop.Status buildingSkinStatus;
		[SerializeField] protected AssetBundleGameObject m_Prefab;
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
        #endregion

        #region Properties
        public string BuildingName => buildingName;
		public string BuildingSkinName => buildingSkinName;
		#endregion

		#region Methods
		public override void DoAction(int count)
		{
			var building = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(buildingName);
			// An unknown building or skin name turns the grant into a silent no-op; checking
			// ContainsKey first keeps the indexer from throwing on a missing key.
			if (building != null && building.SkinOptions.ContainsKey(buildingSkinName))
			{
				var skin = building.SkinOptions[buildingSkinName];
				// The skin is also skipped if the dictionary holds null under that key.
				if (skin != null)
				{
					skin.status = buildingSkinStatus;
					building.UpdateGameObjectSkin(buildingSkinName, BuildingTransitionType.None);
				}
			}
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
