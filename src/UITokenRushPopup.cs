/*
 * Popup for a token rush event that shows collected progress against the cap and starts a match-3
 * level from it. It reads progress from the collect event item and the cap from its
 * TokenRushMatch3Part. ShowMainPopup hides the task window and reopens the event popup without
 * hiding the HUD. Accepting starts match-3 and restores HUD hiding once the popup begins closing.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class UITokenRushPopup : UISpecialEventPopup
{
    public GameObject progressObject;
    public bool checvelraNixData;

    private TMP_Text progressTextElement;
    private InGameEvents.CollectEventItem m_collectItem;
    private TokenRushMatch3Part m_tokenMatchPart;

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        m_collectItem = specialEvent as InGameEvents.CollectEventItem;
        m_tokenMatchPart = m_collectItem.GetPart<TokenRushMatch3Part>();
        progressTextElement = progressObject.GetComponentInChildren<TMP_Text>();
    }

    public override void UpdateElements()
    {
        base.UpdateElements();
        // Progress text appears only when a cap is set, formatted as collected / cap, e.g. 4 / 10;
        // otherwise the progress object is hidden.
        if (progressTextElement != null && m_tokenMatchPart != null && m_tokenMatchPart.MaxProgress != 0)
        {
            progressObject.gameObject.SetActive(true);
            progressTextElement.text = string.Format("{0} / {1}", m_collectItem.Progress, m_tokenMatchPart.MaxProgress);
        }
        else
        {
            progressObject.gameObject.SetActive(false);
        }
    }

    public void ShowMainPopup()
    {
        var complexity = Match3Engine.LevelLoadController.currLevelBalance.complexity;

        // Task windows are named by complexity: 0 uses TasksForLevel, and 2 uses TasksForLevel2.
        var windowName = complexity == 0 ? "TasksForLevel" : "TasksForLevel" + complexity;
        var windowByName = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(windowName);
        if (windowByName != null)
        {
            windowByName.HideWindowImmediately();
        }

        ((m_Item.GetSpecialEventPopup() as UISpecialEventPopup)).hideHUDOnOpen = false;
        m_Item.GetSpecialEventPopup().OpenPopup(delegate (PopupCallbackParameters x)
        {
            OnAccepted(x);
        }, true);
    }

    protected virtual void OnAccepted(PopupCallbackParameters param)
    {
        if (param.CallbackType == PopupCallbackType.Accepted)
        {
            MonoSingleton<GameController>.Instance.StartCoroutine(AcceptedRoutine());
        }
    }

    protected IEnumerator AcceptedRoutine()
    {
        UIGameWindow gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        gameUI.OnStartMatch3ButtonClick();
        // hideHUDOnOpen is switched back only once the event popup reaches its close animation.
        yield return new WaitUntil(
            () => m_Item.GetSpecialEventPopup().CurrentState == UIBaseWindow.WindowState.CloseAnimation);
        (m_Item.GetSpecialEventPopup() as UISpecialEventPopup).hideHUDOnOpen = true;
    }

    public override void OpenWindow()
    {
        // Opening is refused when checvelraNixData is set and the current level doesn't match the
        // part's data, or when a nonzero cap equals Progress.
        if (checvelraNixData && !m_tokenMatchPart.IsLogicAvailable() ||
             m_tokenMatchPart.MaxProgress != 0 && m_tokenMatchPart.Progress == m_tokenMatchPart.MaxProgress)
        {
            return;
        }
        base.OpenWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape closes the popup as accepted.
        ClosePopupAccepted();
    }

    public void OnMatch3ButtonClick()
    {
        if (hideHUDOnOpen)
        {
            MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(
                Match3Engine.Match3Type.Default, string.Empty);
        }
    }
}
