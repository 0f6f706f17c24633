/*
 * Match-3 popup for the conditional chest event. It shows the active chest part's progress toward
 * its step in a progress bar and a localized text, and offers a reward tooltip. OpenWindow opens
 * nothing when the event is unavailable or when no chest part is active for the current level type
 * and key.
 */
using Chests;
using Match3Engine;
using InGameEvents;
using UnityEngine;
using TMPro;
using Products;

public class UIConditionalChestMatch3Popup : UISpecialEventPopup
{
    [Header("UIConditionalChestMatch3Popup")]
    [SerializeField]
    private TMP_Text _progressInfo;

    [SerializeField]
    private RectTransform _tooltipAnchor;

    private ConditionalChestPart _chestPart;

    public override void Init(CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);

        _chestPart = m_Item.GetPart<ConditionalChestPart>();
    }

    public override void OpenWindow()
    {
        if(!m_Item.IsAvailable())
            return;

        var activeChestPart = ((ChestEventItem)m_Item).GetActiveChestPart(LevelLoadController.Match3Type, LevelLoadController.LevelKey);

        if(activeChestPart == null)
            return;

        // This replaces the part cached in Init, so the progress and the tooltip reward come from
        // the active part.
        _chestPart = (ConditionalChestPart)activeChestPart;

        progressBar.SetData(_chestPart.match3Data.step, _chestPart.CurrentProgress, _chestPart.CurrentProgress, false, false);

        _progressInfo.text = string.Format(Language.Get("ChestEvent.ProgressBar", "Events"), _chestPart.CurrentProgress, _chestPart.match3Data.step);

        base.OpenWindow();
    }

    public void ShowTooltip ()
    {
        var tooltipWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("ChestEventRewardTooltip");
        tooltipWindow.SetData(_chestPart.GetReward(), _tooltipAnchor.position);

        // While the tooltip is open it closes along with this window, and its close callback
        // removes that link so the handler isn't left subscribed.
        OnWindowClosed += tooltipWindow.CloseWindow;
        tooltipWindow.OpenPopup(x =>
        {
            OnWindowClosed -= tooltipWindow.CloseWindow;
        });
    }
}
