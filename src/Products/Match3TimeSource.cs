/*
 * Match-3 time reward: granting adds count to the session's remaining time and resumes the session
 * when time is left; the balance is always 0.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/Match3TimeSource")]
	public class Match3TimeSource : ProductSource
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
			SessionAssistant.TimeLeft += count;
			// Resuming needs a positive total: with TimeLeft at 0 and count 10, TimeLeft becomes
			// 10 and play continues.
			if (SessionAssistant.TimeLeft > 0)
			    SessionAssistant.main.ContinueSession();
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
