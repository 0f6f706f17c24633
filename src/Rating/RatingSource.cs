/*
 * Product source for rating points. Granting adds the count to the Rating soft currency, and the
 * balance reads that currency. The UI comes from m_Prefab. Track reports each granted product to
 * analytics through IRatingHandler.
 */
using UnityEngine;

namespace Rating
{
	[CreateAssetMenu(menuName = "Products/Sources/RatingSource")]
	public class RatingSource : Products.ProductSource, Products.ISourceWithTrack
	{
		[SerializeField]
		protected AssetBundleGameObject m_Prefab;

		public override void DoAction(int count)
		{
			MonoSingleton<GameController>.Instance.AddCurrency(count, SoftCurrencyType.Rating);
		}

		public override int GetProductBalance()
		{
			return MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Rating);
		}

		public override UIBaseProduct GetUI()
		{
			GameObject source = this.m_Prefab.GetSource();
			if (source)
			{
				return source.GetComponent<UIBaseProduct>();
			}
			return null;
		}

		public void Track(Products.Product product)
		{
			// Sends the product's count as the points and the parent pack's source id as the
			// action id.
			MonoSingleton<AnalyticsController>.Instance.Call<IRatingHandler>(delegate(IRatingHandler x)
			{
				IRatingHandler handler = x;
				DTORating rating = new DTORating();
				rating.pointsCount = product.Count;
				rating.actionId = product.ParentProductsPack.SourceId;
				handler.Rating(rating);
			});
		}
	}
}
