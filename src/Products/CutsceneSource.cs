/*
 * Cutscene reward source: granting loads a configured quest object into ActionManager and starts
 * it. The count is ignored, the balance is always 0, and CanBeDone defers to the base rule.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/CutsceneSource")]
	public class CutsceneSource : ProductSource
	{
		#region Fields
		[SerializeField] protected QuestObject cutsceneObject;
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
			// Loading has to come before DoStart; a new Quest instance is passed on each grant.
			ActionManager.Instance.ReadFromScriptableObject(cutsceneObject, new Quest(), false);
			ActionManager.Instance.DoStart();
		}

		public override bool CanBeDone()
		{
			return base.CanBeDone();
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
