/*
 * Match-3 lizard reward: granting moves the lizards of the active lizard mini-game down by count
 * and resumes the session unless the mini-game has failed. The balance is always 0.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/Match3ReturnLizzardSource")]
	public class Match3ReturnLizzardSource : ProductSource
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
			LizardMiniLogic _CurrentMiniGame = SessionAssistant.logic.GetMatch3MiniLogic<LizardMiniLogic>();
			// A session without a LizardMiniLogic makes the grant a no-op.
			if (_CurrentMiniGame == null)
				return;

			_CurrentMiniGame.MoveLizardsDown(count);

			if (!_CurrentMiniGame.IsFailed)
				SessionAssistant.main.ContinueSession();
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
