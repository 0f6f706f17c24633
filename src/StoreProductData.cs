using System;
using UnityEngine;

/// <summary>
/// One product of the old Facebook Canvas store: its key (also the name of its Open Graph page),
/// its USD price and the pack it grants.
/// </summary>
[Serializable]
public class StoreProductData
{
    [SerializeField] private string productKey;
    [SerializeField] private float price;
    [SerializeField] private Products.ProductsPack productsPack;

    public string ProductKey
    {
        get { return productKey; }
    }

    public float Price
    {
        get { return price; }
    }

    public Products.ProductsPack ProductsPack
    {
        get { return productsPack; }
    }
}
