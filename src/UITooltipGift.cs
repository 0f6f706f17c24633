/*
 * A tooltip gift view. SetOrigin stores the node, replaces any previous art with a new instance of
 * the prefab under container, and sets the text label from the node's value.
 */
using UnityEngine;
using UnityEngine.UI;
using Gifts;

public class UITooltipGift : UIBaseGift
{
    public RectTransform container;

    GameObject art;

    public override Gifts.GiftNode Origin
    {
        get
        {
            return base.Origin;
        }
        set
        {
            // Setting a new origin first destroys art left from the previous node.
            if (art) {
                Clear();
            }
            base.Origin = value;
        }
    }

    public void SetOrigin(GiftNode node, GameObject prefab) {
        Origin = node;
        art = GameObject.Instantiate(prefab, container);
        SetText(node);
    }

    public void SetText(GiftNode node) {
        // Values of 1 or less leave the label blank. For larger values, unlimited-lives gifts show
        // a remaining-time string and other gifts show the plain number, so 3 shows as "3".
        if (node.Value > 1) {
            if (node is Gifts.IInfinityLivesGift) {
                text.text = UnlimitedLivesReward.GetLeftTime(node.Value);
            }
            else {
                text.text = node.Value.ToString();
            }
        }
        else {
            text.text = string.Empty;
        }
    }

    public void Clear() {
        GameObject.Destroy(art);
    }
}
