/*
 * A team window that initializes its main tab on first open and reopens the tab on every open.
 * While the window is visible it hides the bottom elements of the "GameUI" window, and
 * CloseByButton restores them. Escape is routed through CloseByButton so the restore also happens
 * there.
 */
using Teams;
using UnityEngine;

public class UITeamWindow : UIBaseWindow
{
    protected bool init;

    public UIMainTeamsTab mainTeamTab;

    public override void OpenWindow()
    {
        // InitTab runs only on the first open; the flag keeps it from repeating on later opens.
        if(!init)
        {
            mainTeamTab.parentWindow = this;
            mainTeamTab.InitTab();
            init = true;
        }
        mainTeamTab.OpenTab();

        UIGameWindow UIMain = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

        if (UIMain != null)
        {
            UIMain.HideBottomElements();
        }

        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        CloseByButton();
    }

    public void CloseByButton()
    {
        // Marks the tab closed before the bottom elements are restored and the window closes.
        mainTeamTab.IsOpened = false;

        // HasWindow is checked first, so GetWindow is only called when "GameUI" exists.
        if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI"))
        {
            UIGameWindow UIMain = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

            if (UIMain != null)
            {
                UIMain.ShowBottomElements();
            }
        }

        CloseWindow();
    }
}
