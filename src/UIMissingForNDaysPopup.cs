/*
 * Reward popup for returning after an absence: Init picks the gifts pack named after the reward
 * day, e.g. day 3 gives "MissingFor3DaysGifts", and closing stamps the current time into
 * Progress.MST.
 */
using System;
using Assets.Scripts.Core;

/// <summary>
/// Реализация окна для подарка за отсутствие, уникальна для каждого N.
/// </summary>
public class UIMissingForNDaysPopup : UIRewardPopupNew
{
    protected int rewardDay;
    public double absenceTotalDays;

    public void Init(int _rewardDay)
    {
        this.rewardDay = _rewardDay;
        // rewardDay is set first because PackName reads it.
        GiftsPack = GameController.Instance.ProductPackStorage.GetPack<Products.ProductsPack>(PackName);
    }

    public string PackName{
        get { return string.Format("MissingFor{0}DaysGifts", rewardDay); }
    }
    
    public override void CloseWindow()
    {
        MonoSingleton<StorageController>.Instance.Progress.MST = DateTimeUtils.GetCurrentTime();
        base.CloseWindow();
    }
}
