using UnityEngine;

namespace Products
{
    /// <summary>
    /// Pack with product packs, for example: gold pack, silver pack with different packs in it
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/NestedProductsPackWithLevel")]
    public class NestedProductsPackWithLevel : NestedProductsPack<ProductsPackWithLevel>
    {
    }
}
