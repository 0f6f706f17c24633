/*
 * Tooltip entry for a product. SetOrigin stores the product, instantiates its art prefab under
 * container, and fills in the count text. Assigning a new Origin destroys the previous art first,
 * so reused tooltips do not pile up old art.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITooltipProduct : UIBaseProduct
{
    public RectTransform container;
    
    private GameObject art;

    public override Products.BaseProduct Origin
    {
        get => base.Origin;
        set
        {
            // The check uses Unity's object test, so art that has already been destroyed counts as
            // absent.
            if (art) Clear();
            base.Origin = value;
        }
    }

    public void SetOrigin(Products.Product node, GameObject prefab)
    {
        // Origin is set before the art is created, so the setter's Clear removes the old art and
        // not the new one.
        Origin = node;
        art = Instantiate(prefab, container);
        SetText(node);
    }

    public void SetText(Products.Product node)
    {
        // A count of 1 or less shows no text. Above 1, infinite-lives products show the remaining
        // time from UnlimitedLivesReward, and other products show the number, so 5 shows "5".
        if (node.Count > 1)
        {
            if (node.Source is Products.InfinityLivesSource)
            {
                text.text = UnlimitedLivesReward.GetLeftTime(node.Count);
            }
            else
            {
                text.text = node.Count.ToString();
            }
        }
        else
        {
            text.text = string.Empty;
        }
    }

    public void Clear()
    {
        Destroy(art);
    }
}
