/*
 * Chip tournament window showing progress toward a chain of reward thresholds. It has a progress
 * bar split evenly between rewards, one gift object per unclaimed reward and a collected/total
 * label. Each OpenWindow refreshes these and, after _showRewardDelay, looks for the first reward
 * reached but not received. Claiming it closes this window and shows the reward popup; when that
 * closes, the reward is marked received and this window reopens, repeating the check until none is
 * left.
 */
using System.Linq;
using UnityEngine.Events;
using Products;
using TMPro;
using UnityEngine;

public class UIChipTournamentPopup : UITournamentPopup
{
    [Header("Tooltip")]
    [SerializeField]
    private string _tooltipPopupName = "RewardTooltipWithText";

    /// <summary>
    /// Bar scale; each reward owns an equal share, e.g. 1000/3 for three rewards.
    /// </summary>
    private const int PROGRESS_BAR_MAX_VALUE = 1000;

    [Header("Carrot Popup")]
    [SerializeField]
    private UIProgressBar _progressBar;

    [SerializeField]
    private GameObject[] _gifts;

    [SerializeField]
    private float _showRewardDelay;

    [SerializeField]
    private TMP_Text _progressText;

    [SerializeField]
    private string _tooltipSheetText;

    [SerializeField]
    private string _tooltipKeyText;

    [SerializeField]
    private string _rewardPopupName;

    [SerializeField]
    private UnityEvent _progressChanged;

    /// <summary>
    /// Count at the last bar update, used as the bar's start value and to detect a change.
    /// </summary>
    private int _prevScore;
    private ChipTournamentRewardPart _chipTournamentRewardPart;

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);

        _chipTournamentRewardPart = m_tornament.GetPart<ChipTournamentRewardPart>();
        // Starting from the current count means the first open shows no growth and fires no change
        // event.
        _prevScore = _chipTournamentRewardPart.GetCollectedChipCount();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        UpdateProgressBar();
        UpdateGifts();
        UpdateProgressText();
        InvokeHelper.Invoke(CheckForRewardReceived, _showRewardDelay, false);
    }

    public void ShowRewardTooltip(UIRewardTooltipData data)
    {
        UIRewardTooltipPopupWithText tooltip = UIMainController.Instance.GetWindow<UIRewardTooltipPopupWithText>(_tooltipPopupName);
        if (tooltip)
        {
            // data.index selects the reward. The localized text is formatted with {0} as the
            // current count and {1} as that reward's threshold.
            RewardEventData rewardData = _chipTournamentRewardPart.rewards[data.index];
            tooltip.SetData(rewardData.pack.Products, data.target.position);

            string languageText = Language.Get(_tooltipKeyText, _tooltipSheetText);
            tooltip.text.text = string.Format(languageText, _chipTournamentRewardPart.GetCollectedChipCount(), rewardData.level);

            tooltip.OpenWindow();
        }
    }

    public override void OnStartLevel()
    {
        //nothing
    }

    private void CheckForRewardReceived()
    {
        // Only the first reached, unreceived reward is claimed; the reopen after its popup finds
        // the next one.
        for (int i = 0; i < _chipTournamentRewardPart.rewards.Count; i++)
        {
            RewardEventData rewardData = _chipTournamentRewardPart.rewards[i];
            if (!_chipTournamentRewardPart.IsRewardReceived(i) && _chipTournamentRewardPart.GetCollectedChipCount() >= rewardData.level)
            {
                RecieveReward(i);
                break;
            }
        }
    }

    private void RecieveReward(int rewardIndex)
    {
        // This window is closed first. The reward callback marks the reward received and reopens
        // it, whatever that popup's result.
        CloseWindow();
        UIBaseRewardPopup rewardWindow = UIMainController.Instance.GetWindow<UIBaseRewardPopup>(_rewardPopupName);
        rewardWindow.GiftsPack = _chipTournamentRewardPart.rewards[rewardIndex].pack;
        rewardWindow.OpenPopup(x =>
        {
            _chipTournamentRewardPart.ReceivedReward(rewardIndex);
            OpenWindow();
        }, false);
    }

    private void UpdateGifts()
    {
        for (int i = 0; i < _chipTournamentRewardPart.rewards.Count; i++)
        {
            // Indexes _gifts by reward position, so it needs at least as many gift objects as
            // rewards.
            _gifts[i].SetActive(!_chipTournamentRewardPart.IsRewardReceived(i));
        }
    }

    private void UpdateProgressBar()
    {
        int prevValue = GetProgressBarValue(_prevScore);
        int currentValue = GetProgressBarValue(_chipTournamentRewardPart.GetCollectedChipCount());
        _progressBar.SetData(PROGRESS_BAR_MAX_VALUE, currentValue, prevValue, (currentValue != PROGRESS_BAR_MAX_VALUE));
        
        // The change event fires only when the count differs from the previous update.
        if (_prevScore != _chipTournamentRewardPart.GetCollectedChipCount())
        {
            _progressChanged.Invoke();
        }
        
        _prevScore = _chipTournamentRewardPart.GetCollectedChipCount();
    }

    /// <summary>
    /// Each fully passed reward adds 1, and the reward in progress adds its fraction between the
    /// previous threshold and its own. The sum is then scaled by the reward count. With levels 10,
    /// 30 and 60, a score of 20 gives 1 + 10/20 = 1.5, so 500. Exactly 10 gives 1, so 333, and
    /// anything above 60 gives 1000.
    /// </summary>
    private int GetProgressBarValue(int score)
    {
        float part = 0;
        for (int i = 0; i < _chipTournamentRewardPart.rewards.Count; i++)
        {
            if (score > _chipTournamentRewardPart.rewards[i].level)
            {
                part += 1;
                continue;
            }
            
            int prevLevel = (i <= 0) ? 0 : _chipTournamentRewardPart.rewards[i - 1].level;
            int currentLevel = _chipTournamentRewardPart.rewards[i].level;
            part += (float)(score - prevLevel) / (currentLevel - prevLevel);
            break;
        }

        return (int)((part / _chipTournamentRewardPart.rewards.Count) * PROGRESS_BAR_MAX_VALUE);
    }

    public void UpdateProgressText()
    {
        // The total is the last reward's threshold, and the shown count is capped at it: 75
        // collected against a last level of 60 reads 60/60.
        int allPricesScore = _chipTournamentRewardPart.rewards[_chipTournamentRewardPart.rewards.Count - 1].level;
        int collectedScore = (_chipTournamentRewardPart.GetCollectedChipCount() >= allPricesScore) ? allPricesScore : _chipTournamentRewardPart.GetCollectedChipCount();
        _progressText.text = $"{collectedScore}/{allPricesScore}";
    }
}
