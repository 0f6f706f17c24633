/*
 * Pack assets of priced complex products, creatable from the Unity asset menu.
 */
using Match3Engine;
using UnityEngine;

namespace Products
{
	[UnityEngine.CreateAssetMenu(menuName = "Products/Packs/PricedComplexProductsPack")]
	public class PricedComplexProductsPack : BaseGenericProductsPack<PricedComplexProduct>
	{ }

	[UnityEngine.CreateAssetMenu(menuName = "Products/Packs/PricedMatch3ComplexProductsPack")]
	public class PricedMatch3ComplexProductsPack : PricedComplexProductsPack
	{
		public override int SourceTypeId
		{
			// A stored id of -1 means unset, so the id is looked up in AnalyticsConstants for the
			// current LevelLoadController.Match3Type; any other stored id is returned as is.
			get { return m_SourceTypeId != -1 ? m_SourceTypeId : AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type); }
		}
	}
}
