/*
 * Start popup for a team tournament. It picks its main text from team membership when opening and
 * can hide the game HUD while it is shown. With hideHUDOnOpen set, the HUD is hidden before
 * opening and restored after closing.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UITeamTournamentStartPopup : UIPopupWindow
{
    [SerializeField]
    protected TMPro.TextMeshProUGUI mainText;

    [SerializeField]
    protected string outTeamKey;

    [SerializeField]
    protected string noTeamKey;

    [SerializeField]
    protected bool hideHUDOnOpen;

    public override void TryCloseWindowByEscapeButton()
    {
        base.TryCloseWindowByEscapeButton();
    }

    public override void OpenWindow()
    {
        if (hideHUDOnOpen)
        {
            HideHUD();
        }

        // The text is set before the base open so it is in place when the window appears.
        CheckTeam();
        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if (hideHUDOnOpen)
        {
            ShowHUD();
        }
    }

    private void CheckTeam()
    {
        // outTeamKey is used when the player has no team, and noTeamKey when they have one.
        if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam == null)
        {
            mainText.text = Language.Get(outTeamKey, "Tournaments");
        }
        else
        {
            mainText.text = Language.Get(noTeamKey, "Tournaments");
        }
    }

    public void HideHUD()
    {
        UIGameWindow windowByName = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        if (windowByName != null)
        {
            windowByName.HideHUD();
        }
    }
    
    public void ShowHUD()
    {
        UIGameWindow windowByName = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        if (windowByName != null)
        {
            windowByName.ShowHUD();
        }
    }
}
