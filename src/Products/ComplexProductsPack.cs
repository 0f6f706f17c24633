/*
 * Pack asset of complex products, creatable from the Unity asset menu.
 */
namespace Products
{
	[UnityEngine.CreateAssetMenu(menuName = "Products/Packs/ComplexProductsPack")]
	public class ComplexProductsPack : BaseGenericProductsPack<ComplexProduct>
	{}
}
