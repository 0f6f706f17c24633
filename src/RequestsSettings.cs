/*
 * Editor asset listing the default and old product packs for requests; when enabled it builds a
 * lookup from pack key to that pack's products.
 */
using System.Collections.Generic;
using System.Linq;
using Products;
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/RequestSettings")]
public class RequestsSettings : ScriptableObject
{
	[SerializeField] protected List<WeightedProductsPack> oldPacks = new List<WeightedProductsPack>();
	[SerializeField] protected ProductsPack defaultPack;

	protected Dictionary<string, List<Product>> products = new Dictionary<string, List<Product>>();

	public Dictionary<string, List<Product>> Products => products;
	public ProductsPack DefaultPack => defaultPack;
	public List<WeightedProductsPack> OldPacks => oldPacks;

	private void OnEnable()
	{
		// Dictionary.Add throws on a repeated key, so keys must be distinct across defaultPack and
		// every old pack.
		products.Add(defaultPack.Key, defaultPack.Products);
		for (int i = 0; i < oldPacks.Count; i++)
			products.Add(oldPacks[i].Key, oldPacks[i].WeightedProducts.Select(x => (Product)x).ToList());
	}
}
