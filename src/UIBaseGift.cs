/*
 * Base for gift views. It holds a serialized gift node, and subclasses override its Origin setter
 * to update what they display.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIBaseGift : MonoBehaviour
{
    public TMP_Text text;

    [SerializeField]
    protected Gifts.GiftNode origin;

    public virtual Gifts.GiftNode Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
        }
    }
}
