/*
 * Creates the mail's own prefab inside window_base on open and destroys it on close, so each
 * opening shows a fresh instance for the current origin.
 */
using Mails;
using UnityEngine;

public class UIMailPopup : UIPopupWindow
{
    public MailInfo origin;
    public Transform window_base;

    private UIMailObject source;

    public override void OpenWindow()
    {
        base.OpenWindow();

        source = Instantiate(origin.GetPrefab(), window_base, false);
        source.SetOrigin(origin);
    }

    public override void CloseWindow()
    {
        base.CloseWindow();

        Destroy(source.gameObject);
    }
}
