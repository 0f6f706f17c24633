/*
 * Time-limited unlimited booster reward: granting passes count to GameController to activate
 * unlimited use of the configured booster type, and the balance is the value
 * GetUnlimBoosterSecondsLeft reports for that type, not a count.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/InfinityBoosterSource")]
	public class InfinityBoosterSource : ProductSource, IInfinityTimer
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		[SerializeField] protected BoosterType _boosterType;
		#endregion

		#region Properties
		public BoosterType BoosterType => _boosterType;
		#endregion

		#region Methods
		public override UIBaseProduct GetUI()
		{
			// The bundle prefab is used first; otherwise the prefab name is looked up under
			// RewardPrefabs, and the result is null when both fail.
			GameObject _SourcePrefabTyped = m_Prefab.GetSource();
			if (_SourcePrefabTyped)
				return _SourcePrefabTyped.GetComponent<UIBaseProduct>();

			GameObject _ObjInManager = ResourceManager.GetResource<GameObject>(ProductsConstants.PRODUCTS_REWARD_PREFABS_PATH, m_Prefab.name);
			return _ObjInManager ? _ObjInManager.GetComponent<UIBaseProduct>() : null;
		}

		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.ActivateUnlimBooster(_boosterType, count);
		}

		public override int GetProductBalance() => MonoSingleton<GameController>.Instance.GetUnlimBoosterSecondsLeft(_boosterType);
		#endregion
	} 
}
