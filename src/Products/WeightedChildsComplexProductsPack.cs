using System;
using System.Collections.Generic;

namespace Products
{
	[UnityEngine.CreateAssetMenu(menuName = "Products/Packs/WeightedChildsComplexProductsPack")]
	public class WeightedChildsComplexProductsPack : BaseGenericProductsPack<WeightedChildsComplexProduct>
	{
		/// <summary>
		/// Replays a stored selection. indexes needs at least Products.Count entries. A product
		/// is added only when its index is below that product's child count, so the result can be
		/// shorter than Products; a product whose index is not gets RandomIndex -1 (no child).
		/// </summary>
		protected void GetProductsByIndexes(List<Product> outProducts, int[] indexes)
		{
			for (int i = 0; i < Products.Count; i++)
			{
				WeightedChildsComplexProduct necessaryProduct = Products[i];
				int necessaryIndex = indexes[i];
				necessaryProduct.RandomIndex = -1;
				if (necessaryIndex < necessaryProduct.ChildProducts.Count)
				{
					necessaryProduct.RandomIndex = necessaryIndex;
					WeightedProduct product = necessaryProduct.ChildProducts[necessaryIndex];
					outProducts.Add(product);
				}
			}
		}

		/// <summary>
		/// Always replaces indexes with a new array holding one weighted draw per product, in
		/// Products order.
		/// </summary>
		protected void GetRandomProductsByIndexes(List<Product> outProducts, ref int[] indexes)
		{
			indexes = new int[Products.Count];
			for (int i = 0; i < Products.Count; i++)
			{
				WeightedChildsComplexProduct necessaryProduct = Products[i];
				WeightedProduct randomProduct = necessaryProduct.WeightedChildProducts.GetRandomWeightedItem(out indexes[i]);
				necessaryProduct.RandomIndex = indexes[i];
				outProducts.Add(randomProduct);
			}
		}

		/// <summary>
		/// Stored indexes are reused only when they are non-null and match Products.Count in
		/// length. Otherwise new ones are drawn and returned through ref, so the caller can keep
		/// them and get the same selection later.
		/// </summary>
		public virtual List<Product> GetWeightedProducts(ref int[] randomIndexes)
		{
			List <Product> products = new List<Product> ();
			if(randomIndexes != null && randomIndexes.Length == Products.Count)
			{
				GetProductsByIndexes(products, randomIndexes);
			}
			else
			{
				GetRandomProductsByIndexes(products, ref randomIndexes);
			}

			return products;
		}
	}
}
