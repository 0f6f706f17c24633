/*
 * Serializable definition of one in-app product: its key, per-store ids, product type, rewards and
 * price.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;

[Serializable]
public class IAPProductData
{
	public string productKey;

	public string gpProductId;

	public string iosProductId;

	public ProductType productType;

	public List<RewardData> rewards;

	public float price;
}
