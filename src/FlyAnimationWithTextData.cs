/*
 * Plays a fly-to animation with a text label once a named popup window has gone away, and then
 * runs an optional callback. Send stores the text, getter and callback, finds the popup through
 * UIMainController, subscribes SendScoreObject to its state changes and queues the popup if it is
 * not visible. When the popup reports Destroyed, the handler unsubscribes, moves the fly object
 * from startPoint toward endPoint and hides it again after the flight time. OnDestroy and the
 * finalizer detach the handler if Send never got that far.
 */
using UnityEngine;
using System;
using Match3Engine;

[Serializable]
public class FlyAnimationWithTextData
{
    [SerializeField, ContextMenuItem("TestAnimation", "TestAnimation")]
    protected RectTransform startPoint;

    [SerializeField, ContextMenuItem("TestAnimation", "TestAnimation")]
    protected RectTransform endPoint;

    [SerializeField, ContextMenuItem("TestAnimation", "TestAnimation")]
	public FlyAnimationWithTextAndTweenerHelperObject flyObject;

    /// <summary>
    /// Window name passed to UIMainController.GetWindow; the flight starts only when this popup is
    /// destroyed.
    /// </summary>
    [SerializeField, ContextMenuItem("TestAnimation", "TestAnimation")]
    protected string flyObjectPopup;

    protected UIPopupWindow window;
    protected string text;
    protected Action callback;
    protected Func<string> textGetter;

    /// <summary>
    /// Removing the handler before adding it keeps at most one SendScoreObject subscription on the
    /// window, even when Send is called several times.
    /// </summary>
    public void Send(string text = null, Action callback = null, Func<string> textGetter = null)
    {
        this.callback = callback;
        this.text = text;
        this.textGetter = textGetter;

        window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(flyObjectPopup);
        window.OnCurrentWindowState -= SendScoreObject;
        window.OnCurrentWindowState += SendScoreObject;

        if (!window.IsWindowVisible())
        {
            window.OpenWindowInQueue();
        }
    }

    private void SendScoreObject(UIBaseWindow.WindowState state)
    {
        // Every other state is ignored. If flyObject is null the handler returns before the
        // callback, so the callback is not run.
        if (state == UIBaseWindow.WindowState.Destroyed)
        {
            window.OnCurrentWindowState -= SendScoreObject;
            window.ClosePopupAccepted();

            if (flyObject == null)
                return;

            flyObject.gameObject.SetActive(true);

            if (flyObject.Text != null)
            {
                // A textGetter, when given, takes priority over the stored text and is read at
                // flight start, not at Send time.
                flyObject.Text.text = textGetter == null ? text : textGetter();
            }

            flyObject.transform.position = startPoint.position;

            // FlyTo's return value is used as the delay before the fly object is switched off
            // again.
            var time = flyObject.FlyTo(endPoint.position, Vector3.one);

            InvokeHelper.Invoke(() =>
            {
                // Checked again because the object may be destroyed before the delayed call fires.
                if(flyObject != null)
                    flyObject.gameObject.SetActive(false);
            }, time, false);

            // The callback runs as soon as the flight starts, without waiting for it to finish.
            EventHelper.SafeCall(callback);
        }
    }

    /// <summary>
    /// Called by name from the ContextMenuItem attributes on the serialized fields, so the
    /// animation can be started from the Inspector with no text or callback.
    /// </summary>
    private void TestAnimation()
    {
        Send();
    }

    ~FlyAnimationWithTextData()
    {
        if (window != null)
        {
            window.OnCurrentWindowState -= SendScoreObject;
        }
    }

    /// <summary>
    /// The window is removed from the main controller's queue only when IsStateCallbackNull reports
    /// no remaining state handlers, and it is closed only if it is still visible.
    /// </summary>
    public void OnDestroy()
    {
        if(window == null)
            return;
            
        window.OnCurrentWindowState -= SendScoreObject;
        
        if (window.IsStateCallbackNull())
        {
            MonoSingleton<UIMainController>.Instance.RemoveWindowFromQueue(window);
        }

        if (window.IsWindowVisible())
        {
            window.ClosePopupAccepted();
        }
    }
}
