/*
 * Reward popup that hides the game HUD while it is open and shows the HUD again on close, both
 * only when hideHUDOnOpen is set.
 */
using UnityEngine;

public class UIChampionsTournamentLosePopup : UIRewardPopupNew
{
    public bool hideHUDOnOpen = true;

    public override void OpenWindow()
    {
        base.OpenWindow();

        if (hideHUDOnOpen)
        {
            HideHUD();
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        if (hideHUDOnOpen)
        {
            ShowHUD();
        }
    }

    public void HideHUD()
    {
        // Looks up the window named GameUI; when that window is not found, the HUD is left alone.
        UIGameWindow gameUIWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

        if (gameUIWindow != null)
        {
            gameUIWindow.HideHUD();
        }
    }

    public void ShowHUD()
    {
        UIGameWindow gameUIWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

        if (gameUIWindow != null)
        {
            gameUIWindow.ShowHUD();
        }
    }
}
