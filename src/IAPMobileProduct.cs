using System;
using UnityEngine.Purchasing;

/// <summary>
/// A product of the mobile stores: the Google Play and App Store ids, the store product type and,
/// once the store has initialised, the store's product with its local price and currency.
/// </summary>
public class IAPMobileProduct : IAPProduct
{
    public IAPMobileProduct(IAPProductData data)
        : base(data)
    {
        GPKey = data.gpProductId;
        IOSKey = data.iosProductId;
        ProductType = data.productType;
    }

    /// <summary>
    /// An offer is sold under the store key of its product, on both stores, as a consumable.
    /// </summary>
    public IAPMobileProduct(ISpecialOfferProduct specialOfferProduct)
        : base(specialOfferProduct)
    {
        GPKey = specialOfferProduct.GetMobileStoreKey();
        IOSKey = specialOfferProduct.GetMobileStoreKey();
        ProductType = ProductType.Consumable;
    }

    public string GPKey { get; private set; }

    public string IOSKey { get; private set; }

    public ProductType ProductType { get; private set; }

    public Product MobileProductData { get; set; }

    public override float GetPrice()
    {
        return MobileProductData != null ? Convert.ToSingle(MobileProductData.metadata.localizedPrice) : base.GetPrice();
    }

    public override string GetCurrency()
    {
        return MobileProductData != null ? MobileProductData.metadata.isoCurrencyCode : base.GetCurrency();
    }

    /// <summary>
    /// Only a product the store reported as purchasable can be sold.
    /// </summary>
    public override bool IsProductInitialized()
    {
        return MobileProductData != null && base.IsProductInitialized();
    }
}
