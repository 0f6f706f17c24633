/// <summary>
/// Facebook product whose FBKey is either its own key or a special offer's mobile store key. A key
/// of NOT_USED_ON_THIS_PLATFORM counts as uninitialized.
/// </summary>
public class FBProduct : IAPProduct
{
	public string FBKey { get; set; }

	public FBProduct(IAPProductData data)
		: base(data)
	{
		FBKey = Key;
	}

	public FBProduct(ISpecialOfferProduct specialOfferProduct)
		: base(specialOfferProduct)
	{
		FBKey = specialOfferProduct.GetMobileStoreKey();
	}

	public override bool IsProductInitialized()
	{
		if (FBKey == "NOT_USED_ON_THIS_PLATFORM")
		{
			return false;
		}
		return base.IsProductInitialized();
	}
}
