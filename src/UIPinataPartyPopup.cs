/*
 * Streak popup that, after opening, waits a configured delay and then shows a reward tooltip. The
 * tooltip lists the pack for the last completed level and is placed at the matching anchor.
 */
using InGameEvents;
using Streak;
using UnityEngine;

public class UIPinataPartyPopup : UIStreakEventPopup
{
    #region InspectorFields

    [Header("UIPinataPartyPopup")]
    [SerializeField] private string _rewardTooltip;
    [SerializeField] private Transform[] _tooltipPosition;
    [SerializeField] private float _openTooltipDelay;

    #endregion
    #region Methods

    public void ShowRewardTooltip(int index)
    {
        UIRewardTooltipPopup rewardTooltip = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(_rewardTooltip);
        if (rewardTooltip)
        {
            // The index selects both the child pack and its tooltip anchor, so both arrays must
            // cover it.
            rewardTooltip.SetData(((StreakEventItem)m_Item).reward.ChildPacks[index].Products, _tooltipPosition[index].position);
            
            rewardTooltip.OpenWindow();
        }
    }
    
    public override void OpenWindow()
    {
        base.OpenWindow();

        // A CurrentLevel of 3 gives tooltip index 2. At level 0 the index is -1, so no tooltip
        // opens.
        int tooltipIndex = ((StreakEventItem) m_Item).CurrentLevel - 1;
        if (tooltipIndex >= 0)
        {
            InvokeHelper.Invoke(() =>
            {
                ShowRewardTooltip(tooltipIndex);
            }, _openTooltipDelay);
        }
    }

    #endregion
}
