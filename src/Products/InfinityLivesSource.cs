/*
 * Unlimited-lives reward: granting passes count to GameController.UseInfinityLives, and the
 * balance is GameController's remaining unlimited-lives time, not a heart count. The UI prefab
 * comes from the bundle reference first, then from a lookup by name under RewardPrefabs.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/InfinityLivesSource")]
	public class InfinityLivesSource : ProductSource, IInfinityTimer
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab; 
		#endregion

		#region Methods
		public override UIBaseProduct GetUI()
		{
			// A null or destroyed source object triggers the lookup by name.
			GameObject _SourcePrefabTyped = m_Prefab.GetSource();
			if (_SourcePrefabTyped)
				return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

			GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
			return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
		}

		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.UseInfinityLives(count);
		}

		public override int GetProductBalance() => MonoSingleton<GameController>.Instance.GetInfinityLivesTimeLeft();
		#endregion
	} 
}
