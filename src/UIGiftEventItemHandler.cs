/*
 * Drives the reward gift in the infinity-levels popup. It registers with the popup's event system
 * on Awake and unregisters on destroy. On each progress update it caches the level and reward
 * parts and fetches a reward once; when the current block has reached its maximum level, it sets
 * the popup's sendingReward flag, fills the gift with the reward products and triggers it. The
 * gift callback later applies and tracks the products, clears the reward state and resets
 * sendingReward, which lets the popup close again.
 */
using UnityEngine;

public class UIGiftEventItemHandler : UIInfinityLevelsEventItemHandler
{
    public UIAnimatedGiftList uiGift;

    private UIInfinityLevelsPopup popup;
    private InfinityLevelEventPart levelPart;
    private InfinityLevelRewardPart rewardPart;

    private Products.ProductsPackWithWeight reward;

    protected virtual void Awake()
    {
        popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIInfinityLevelsPopup>("InfinityLevelsPopup");
        popup.eventSystem.InsertHandler(this);
    }

    public override void UpdateProgress(InfinityLevelsEventItem item)
    {
        // While a reward is being sent, updates are ignored, so the gift is not triggered twice.
        if (popup.sendingReward)
        {
            return;
        }

        levelPart = item.GetPart<InfinityLevelEventPart>();
        rewardPart = item.GetPart<InfinityLevelRewardPart>();

        if (levelPart)
        {
            var currentBlock = levelPart.GetBlock();

            // The reward is fetched once and kept until ApplyGift clears it, so repeated updates
            // show the same reward.
            if (reward == null && rewardPart)
            {
                reward = rewardPart.GetReward();
            }

            // Example: currentLevel 10 with maxLevel 10 passes CheckLevel, while 9 does not.
            if (CheckLevel(currentBlock) && rewardPart)
            {
                popup.sendingReward = true;
                uiGift.Init(reward.Products);
                // GiftCallback is attached before the click so that the gift's result is routed
                // back to this handler.
                uiGift.callback = GiftCallback;
                uiGift.OnGiftClick();
            }
        }
    }

    private void OnDestroy()
    {
        popup.eventSystem.RemoveHandler(this);
    }

    public virtual bool CheckLevel(LevelBlock levelBlock)
    {
        return levelBlock.currentLevel >= levelBlock.maxLevel;
    }

    #region Short callbacks

    public void ShowRewardTooltip()
    {
        // The tooltip is suppressed while a reward is being sent, and it shows a freshly fetched
        // reward rather than the cached one.
        if (rewardPart && !popup.sendingReward)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("RewardTooltip");
            if (window)
            {
                window.SetData(rewardPart.GetReward().Products, transform.position);
                window.OpenWindow();
            }
        }
    }

    #endregion

    public virtual void GiftCallback(UIAnimatedProduct uiGift)
    {
        // ApplyGift is handed to InvokeHelper with a fixed numeric argument instead of running
        // inline; sendingReward stays set until it runs.
        InvokeHelper.Invoke(() =>
        {
            ApplyGift(uiGift);
        }, 0.76600003f, false);
    }

    protected virtual void ApplyGift(UIAnimatedProduct uiGift)
    {
        if (rewardPart)
        {
            // For a gift list, each contained gift is used and tracked; any other product is used
            // and tracked on its own.
            var animatedGiftList = uiGift as UIAnimatedGiftList;
            if (animatedGiftList != null)
            {
                foreach (var item in animatedGiftList.Gifts)
                {
                    item.Origin.Use();
                    item.Origin.Track(Track.EventPartSource.BiGiftEventSpin);
                }
            }
            else
            {
                uiGift.Origin.Use();
                uiGift.Origin.Track(Track.EventPartSource.BiGiftEventSpin);
            }

            // Dropping the cached reward makes the next UpdateProgress fetch one again.
            rewardPart.rewardIndexes.Clear();
            reward = null;
        }

        // Reset even without a reward part, so the popup can close again.
        popup.sendingReward = false;
    }
}
