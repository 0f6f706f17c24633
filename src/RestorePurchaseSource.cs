/*
 * Product source that re-grants an IAP purchase. DoAction looks up the product by iapProductKey
 * and passes it to IapController as authorized with the "restore_purchase" reason. It ignores the
 * count, and an unknown key does nothing.
 */
using UnityEngine;

public class RestorePurchaseSource : Products.ProductSource
{
	public string iapProductKey;

	[SerializeField]
	protected AssetBundleGameObject m_Prefab;

	public override void DoAction(int count)
	{
		IAPProduct itemByProductKey = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(this.iapProductKey);
		if (itemByProductKey != null)
		{
			MonoSingleton<IapController>.Instance.OnProductAuthorized(itemByProductKey, itemByProductKey.Key, "restore_purchase", true);
		}
	}

	public override int GetProductBalance()
	{
		return 0;
	}

	public override UIBaseProduct GetUI()
	{
		// A prefab reference with no name means this source has no UI.
		if (string.IsNullOrEmpty(this.m_Prefab.name))
		{
			return null;
		}
		GameObject source = this.m_Prefab.GetSource();
		if (source)
		{
			return source.GetComponent<UIBaseProduct>();
		}
		return null;
	}
}
