/*
 * Match-3 power-up reward: granting turns count random chips on the board into power-ups of the
 * configured radius and plays an effect at the slot of each changed chip. The balance is always 0.
 */
using Assets.Scripts.Quests;
using Match3Engine;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/Match3PowerUpSource")]
	public class Match3PowerUpSource : ProductSource
	{
		#region Fields
		[SerializeField] protected int m_Radius;
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		#endregion

		#region Properties
		public int Radius => m_Radius; 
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
			// A count of 0 or less changes nothing; each pass makes a new random pick.
			for (int i = 0; i < count; ++i)
			{
				Chip chip = FieldAssistant.main.ReplaceRandomChipToPowerup(m_Radius, true);
				// No effect plays when no chip was replaced or the chip has no parent slot.
				if (chip != null && chip.parentSlot)
				SessionAssistant.main.CreateEffect(chip.parentSlot.transform.position);
			}
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
