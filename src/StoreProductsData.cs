/*
 * Asset listing the IAP product definitions. Its context menu command rewrites numeric reward type
 * strings to RewardType enum names.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(menuName = "Settings/StoreProductsData")]
public class StoreProductsData : ScriptableObject
{
	[ContextMenu("EnumToString")]
	public void IntToString()
	{
		foreach (IAPProductData iapproductData in this.productsData)
		{
			foreach (RewardData rewardData in iapproductData.rewards)
			{
				int typeId;
				// Strings that are not integers, such as names already converted, are left
				// unchanged, so running the command a second time changes nothing.
				if (int.TryParse(rewardData.type, out typeId))
				{
					rewardData.type = ((RewardType)typeId).ToString();
				}
			}
		}
	}

	public List<IAPProductData> productsData;
}
