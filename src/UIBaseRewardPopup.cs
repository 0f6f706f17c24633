/*
 * Abstract base for reward popups with a title and a text field. The rewards come either from a
 * ProductsPack or from a plain product list.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Products;

using TMPro;

using ProductsPack = Products.ProductsPack;
using System.Collections.Generic;

public abstract class UIBaseRewardPopup : UIPopupWindow
{
    [Header("RewardPopup")]

    public TMP_Text title;
    [FormerlySerializedAs("rankAndScoreText")]
    public TMP_Text text;


    private ProductsPack m_GiftsPack;

    public ProductsPack GiftsPack
    {
        get
        {
            return m_GiftsPack;
        }
        // Setting the pack drops the list, and setting the list drops the pack, so only one source
        // is held at a time.
        set
        {
            m_GiftsPack = value;
            m_Products = null;
        }
    }

    private List<Product> m_Products;

    public List<Product> Products
    {
        get
        {
            // If a pack is set, its Products win over the stored list.
            if(GiftsPack)
            {
                return GiftsPack.Products;
            }
            return m_Products;
        }
        set
        {
            m_Products = value;
            m_GiftsPack = null;
        }
    }
}
