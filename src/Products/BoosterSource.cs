/*
 * Booster reward source: granting adds count boosters of the configured type through
 * GameController, and the balance is the player's current count of that type. The UI prefab comes
 * from the bundle reference, with a lookup by name as the fallback.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/BoosterSource")]
	public class BoosterSource : ProductSource
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		[SerializeField] protected BoosterType m_BoosterType;
		#endregion


		#region Properties
		public BoosterType BoosterType => m_BoosterType;
		#endregion


		#region Methods
		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.AddBooster(m_BoosterType, count);
		}

		public override UIBaseProduct GetUI()
		{
			// A null or destroyed source falls back to the RewardPrefabs lookup by the same prefab
			// name; the result is null if both miss.
			GameObject _SourcePrefabTyped = m_Prefab.GetSource();
			if (_SourcePrefabTyped)
				return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

			GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
			return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
		}

		public override int GetProductBalance() => MonoSingleton<GameController>.Instance.GetBoosterCount(m_BoosterType);
		#endregion
	} 
}
