/*
 * Match-3 rainbow reward: granting turns count random chips into rainbow chips, one per pass of
 * the loop, and plays an effect at each one's slot; the balance is always 0.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/Match3RainbowSource")]
	public class Match3RainbowSource : ProductSource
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
			for (int i = 0; i < count; ++i)
			{
				Chip chip = FieldAssistant.main.ReplaceRandomChipToRainbow();
				// A null chip or one without a parent slot gets no effect, and the loop still goes
				// on.
				if (chip != null && chip.parentSlot)
					SessionAssistant.main.CreateEffect(chip.parentSlot.transform.position);
			}
		}

		public override int GetProductBalance() => 0;
		#endregion
	} 
}
