/*
 * Backdrop used during Facebook login. Opening it subscribes to OnFbLogin, so any login result
 * closes it, and after 0.23 seconds it calls OpenCallBack if one is set.
 */
using System.Collections;
using UnityEngine;

public class UIFacebookBackGround : UIBaseWindow
{
    public System.Action OpenCallBack;
    public override void OpenWindow()
    {
        base.OpenWindow();
        FacebookActions.OnFbLogin += CloseFbNativeLoginWindowCallBack;
        StartCoroutine(WaitForOpen());
    }

    private IEnumerator WaitForOpen()
    {
        yield return new WaitForSeconds(0.23f);
        if (OpenCallBack != null) OpenCallBack();

    }

    public void CloseFbNativeLoginWindowCallBack(bool result)
    {
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Unsubscribing on close stops repeated opens from adding duplicate handlers.
        FacebookActions.OnFbLogin -= CloseFbNativeLoginWindowCallBack;
    }
}
