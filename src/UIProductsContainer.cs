/*
 * Fills the container once with the available IAP products, keyed by product Key.
 */
using System.Collections.Generic;

public class UIProductsContainer : UIContainer<UIProductBase, IAPProduct, string>
{
    protected bool _initialized;

    public int capacity;
    public bool dontAdd;

    public override void UpdateContainer()
    {
        if (!_initialized)
        {
            List<IAPProduct> iapProducts = MonoSingleton<IapController>.Instance.GetAvaliableProducts();
            var productsCount = iapProducts.Count;
            for (int i = 0; i < productsCount; i++)
            {
                // Parsed as (capacity > 0 && i >= capacity) || dontAdd: capacity 3 adds the first
                // three, capacity 0 adds all, and dontAdd adds none yet still marks the container
                // initialized.
                if (capacity > 0 && i >= capacity || dontAdd)
                {
                    continue;
                }

                Add(iapProducts[i]);
            }

            _initialized = true;

            base.UpdateContainer();
        }
    }
    protected override string GetKey(IAPProduct origin)
    {
        return origin.Key;
    }
}
