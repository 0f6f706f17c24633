using UnityEngine;

namespace Products
{
    /// <summary>
    /// Pack with products, for example: starter pack, offer pack
    /// </summary>
    [CreateAssetMenu(menuName = "Products/Packs/ProductsPack")]
    public class ProductsPack : BaseGenericProductsPack<Product>
    {
    }
}
