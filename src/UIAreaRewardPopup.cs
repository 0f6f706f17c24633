using TMPro;
using UnityEngine;

/// <summary>
/// Shown when a journal animal area is unlocked: the reward for the area, given to the player as
/// the popup closes.
/// </summary>
public class UIAreaRewardPopup : UIPopupWindow
{
    [SerializeField] private TMP_Text rewardText;

    private string _areaId;
    private int _rewardValue;
    private SoftCurrencyType _currencyType;
    private bool _rewardPending;

    public void SetData(string areaId, int rewardValue, SoftCurrencyType currencyType)
    {
        _areaId = areaId;
        _rewardValue = rewardValue;
        _currencyType = currencyType;
        _rewardPending = rewardValue > 0;

        if (rewardText != null)
        {
            rewardText.text = rewardValue.ToString();
        }
    }

    public override void CloseWindow()
    {
        if (_rewardPending)
        {
            _rewardPending = false;
            MonoSingleton<GameController>.Instance.AddCurrency(_rewardValue, _currencyType);
            Debug.LogFormat("Area {0} reward: {1} {2}", _areaId, _rewardValue, _currencyType);
        }

        base.CloseWindow();
    }
}
