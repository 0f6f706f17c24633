/*
 * Tooltip product view whose art prefab is supplied by the caller instead of by the product
 * source.
 */
using System;
using UnityEngine;

namespace Products
{
	public class UITooltipProduct : UIProduct
	{
		public RectTransform container;

		private GameObject art;

		public override BaseProduct Origin
		{
			get
			{
				return base.Origin;
			}
			set
			{
				if (this.art)
				{
					this.Clear();
				}
				base.Origin = value;
			}
		}

		public void SetOrigin(Product node, GameObject prefab)
		{
			// Origin is set before instantiating because the setter destroys the current art,
			// which would otherwise be the new instance.
			this.Origin = node;
			this.art = UnityEngine.Object.Instantiate<GameObject>(prefab, this.container);
		}

		public void Clear()
		{
			UnityEngine.Object.Destroy(this.art);
		}

		public virtual bool IsAvailable()
		{
			// Availability is decided by the product itself.
			return this.Origin.CanBeUsed();
		}
	}
}
