/*
 * Product view that, each time Origin is set, destroys the art from the previous assignment and
 * instantiates the new source's art under container.
 */
using UnityEngine;

namespace Products
{
	public class UIGenericProduct : UIProduct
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
				// The value must be a Product. A source with no art, such as an inactive
				// tournament, leaves the container empty.
				if ((value as Product).Source.GetArt() != null)
				{
					this.art = Object.Instantiate<GameObject>((value as Product).Source.GetArt(), this.container);
				}
				base.Origin = value;
			}
		}

		public void Clear()
		{
			Object.Destroy(this.art);
		}
	}
}
