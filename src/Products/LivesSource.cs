/*
 * Heart reward: granting adds count hearts and the balance is the current heart count. CanBeDone
 * refuses the grant while the heart limit is reached and shows the lives-full popup instead.
 */
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/LivesSource")]
	public class LivesSource : ProductSource
	{
		#region Fields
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

		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.AddHearts(count);
		}

		public override bool CanBeDone()
		{
			// The popup is opened as a side effect of the check, so each call made at the limit
			// calls OpenWindow again before returning false.
			if (MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
			{
				UILivesFullPopup	livesFullPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
				livesFullPopup.OpenWindow();

				return false;
			}

			return base.CanBeDone();
		}

		public override int GetProductBalance() => MonoSingleton<GameController>.Instance.GetHearts();
		#endregion
	} 
}
