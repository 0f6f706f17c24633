/*
 * Adds moves in a match-3 session, either by raising the moves count and resuming the session or
 * by adding extra moves, depending on canContinueSession.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/Match3MovesSource")]
	public class Match3MovesSource : ProductSource
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		public bool canContinueSession = true;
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
			if (canContinueSession)
			{
				if (SessionAssistant.main == null)
				    return;
				
				// The session resumes only if the total ends above 0: with 0 moves left and count
				// 5, the count becomes 5 and the session continues.
				SessionAssistant.MovesCount += count;
				if (SessionAssistant.MovesCount > 0) SessionAssistant.main.ContinueSession();
			}
			else
			{
				SessionAssistant.AddExtraMoves(count);
			}
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
