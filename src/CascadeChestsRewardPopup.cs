/*
 * Reward popup whose chest art is chosen by index: SetSkin applies the skinsName entry for that
 * index directly.
 */
using UnityEngine;
using TMPro;
using Products;
using ControlledLayout;
using Spine.Unity;

public class CascadeChestsRewardPopup : UIRewardPopupNew
{
    [SerializeField]
    protected SkeletonAnimatorGraphic spine;
    [SerializeField]
    protected string[] skinsName;
    
    public void SetSkin(int number)
    {
        spine.SetSkin(skinsName[number]);
    }
}
