/*
 * Soft currency reward: granting adds count units of the configured currency type through
 * GameController, and the balance reads the player's current amount of that type.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/CurrencySource")]
	public class CurrencySource : ProductSource
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		[SerializeField] protected SoftCurrencyType m_CurrencyType;
		#endregion


		#region Properties
		public SoftCurrencyType CurrencyType => m_CurrencyType;
		#endregion


		#region Methods
		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.AddCurrency(count, m_CurrencyType);
		}
		
		public override UIBaseProduct GetUI()
		{
			// Falls back to the RewardPrefabs lookup by prefab name when the bundle source is null
			// or destroyed; returns null if neither yields an object.
			GameObject _SourcePrefabTyped = m_Prefab.GetSource();
			if (_SourcePrefabTyped)
				return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

			GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
			return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
		}

		public override int GetProductBalance() => MonoSingleton<GameController>.Instance.GetCurrency(m_CurrencyType);
		#endregion
	} 
}
