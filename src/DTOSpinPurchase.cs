/*
 * Captures a spin purchase from a spin event item plus the current level and depositor flag,
 * storing flags as ints.
 */
using Assets.Scripts.Core;

public class DTOSpinPurchase
{
    public int timeToEnd;
    public int spinStatus;
    public int levelId;
    public int isClientDepositor;
    public int isAuto;
    public string segment;

    public DTOSpinPurchase(Spin.SpinEventItem spinEventItem)
    {
        timeToEnd = spinEventItem.GetSecondsLeft();
        // 2 for a paid spin item, 1 for any other item.
        spinStatus =
            spinEventItem is Spin.PaidSpinEventItem
                ? 2
                : 1;
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        isClientDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor() ? 1 : 0;
        // The popup type enum is stored as its underlying int value.
        isAuto = (int)spinEventItem.openPopupType;
        segment = spinEventItem.GetCurrentSegment().Id;
    }
}
