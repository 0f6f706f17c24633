/*
 * Product view that writes the product's count into its text after the base setter has stored the
 * product and loaded its assets.
 */
using System;

using UnityEngine;

namespace Products
{
	public class UIProduct : UIBaseProduct
	{
		public override BaseProduct Origin
		{
			get
			{
				return base.Origin;
			}
			set
			{
				base.Origin = value;
				this.SetText(value as Product);
			}
		}

		public void SetText(Product node)
		{
			if (this.text == null)
			{
				return;
			}
			// A count of 1 or less shows no text. For example, Count 5 shows "5", Count 1 shows an
			// empty string, and an IInfinityTimer source with Count 5 shows the count formatted as
			// remaining time.
			if (node.Count > 1)
			{
				if (node.Source is IInfinityTimer)
				{
					this.text.text = UnlimitedLivesReward.GetLeftTime(node.Count);
				}
				else
				{
					this.text.text = node.Count.ToString();
				}
			}
			else
			{
				this.text.text = string.Empty;
			}
		}

		/// <summary>
		/// Editor context-menu helper. It copies the text and asset references from a
		/// UISpecialOfferReward on the same object and falls back to this object's own
		/// UIAssetReferences.
		/// </summary>
		[ContextMenu("Migration")]
		public void Migration()
		{
			UISpecialOfferReward component = base.GetComponent<UISpecialOfferReward>();
			this.text = component._rewardTextElement;
			this.assetReferences = component.assetReferences;
			if (this.assetReferences == null)
			{
				this.assetReferences = base.GetComponent<UIAssetReferences>();
			}
		}
	}
}
