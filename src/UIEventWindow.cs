/*
 * Base popup window bound to the composite event item that Init stores. When hideHUDOnOpen is set,
 * opening hides the game window's HUD and closing shows it again.
 */
using UnityEngine;

public class UIEventWindow : UIPopupWindow
{
    [Header("UIEventWindow")]
    public bool hideHUDOnOpen;

    [SerializeField] protected InGameEvents.CompositeEventItem m_Item;
    [SerializeField] protected Sibling m_Sibling;

    public virtual Sibling Sibling
    {
        get { return m_Sibling; }
        set { m_Sibling = value; }
    }

    public virtual InGameEvents.CompositeEventItem Item
    {
        get { return m_Item; }
    }

    public virtual void Init(InGameEvents.CompositeEventItem item)
    {
        m_Item = item;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // The flag is read again at close, so changing it while the window is open leaves the HUD
        // hidden, or shows a HUD that was never hidden.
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
        var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        // Does nothing if no window named GameUI is found.
        if (uiGameWindow != null)
        {
            uiGameWindow.HideHUD();
        }
    }

    public void ShowHUD()
    {
        var uiGameWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        if (uiGameWindow != null)
        {
            uiGameWindow.ShowHUD();
        }
    }
}
