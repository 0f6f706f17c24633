using System.Collections.Generic;
using UnityEngine;

namespace Products
{
    /// <summary>
    /// Weighted product pack which returns [ProductPacksCount] random weighted packs, where [ProductPacksCount] - count of packs in this pack,
    /// Pack => has many item with weights, and on get it returns random item by [Weight] value
    /// For example => products pack has 3 child packs: high, middle and low.
    /// Weight of high => ~10%, middle => ~30%, low => ~60%. Pack returns products list with 3 product in it: [high, middle, low] every turn. 
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/NestedWeightedPack")]
    public class NestedWeightedProductsPack : NestedProductsPack<WeightedProductsPack>
    {
        /// <summary>
        /// Replays a saved pick, setting each child's RandomIndex even when the index is out of
        /// range.
        /// </summary>
        protected void GetProductsByIndexes(List<Product> outProducts, int[] indexes)
        {
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var childPack = m_ChildPacks[i];
                var index = indexes[i];
                childPack.RandomIndex = indexes[i];
                // Out-of-range indexes add no product, so the output may be shorter than the child
                // count.
                if (index < childPack.Products.Count)
                {
                    var product = childPack.Products[index];
                    outProducts.Add(product);
                }
            }
        }

        /// <summary>
        /// Allocates a fresh index array, with one random pick per child.
        /// </summary>
        protected void GetRandomProductsByIndexes(List<Product> outProducts, ref int[] indexes)
        {
            indexes = new int[m_ChildPacks.Count];
            for (int i = 0; i < m_ChildPacks.Count; i++)
            {
                var childPack = m_ChildPacks[i];
                var product = childPack.WeightedProducts.GetRandomWeightedItem(out indexes[i]);
                childPack.RandomIndex = indexes[i];
                outProducts.Add(product);
            }
        }

        public virtual List<Product> GetWeightedProducts(ref int[] randomIndexes)
        {
            var output = new List<Product>();
            // A saved array is reused only when its length equals the child count, otherwise a new
            // roll replaces it; e.g. 3 children and 2 saved indexes reroll.
            if (randomIndexes != null && randomIndexes.Length == m_ChildPacks.Count)
            {
                GetProductsByIndexes (output, randomIndexes);
            }
            else
            {
                GetRandomProductsByIndexes (output, ref randomIndexes);
            }
            return output;
        }
    }
}
