/// <summary>
/// Closes this popup and starts a match-3 level through the game window's start handler.
/// </summary>
public class UIReceiveKeysPopup : UIBaseWindow
{
    public void OnContinueButtonClick()
    {
        CloseWindow();

        UIGameWindow uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        uiGameWindow.OnStartMatch3ButtonClick();
    }
}
