/*
 * Shows a day reward gift's amount with an "x" prefix, so a value of 3 reads "x3".
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIDayRewardGift : UIBaseGift
{  
    public override Gifts.GiftNode Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
            text.text = "x" + origin.Value;
        }
    }
}
