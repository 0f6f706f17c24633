/*
 * Window that shares an Open Graph item to Facebook. On open, it looks up the item for ShareItemId
 * in the sharing manager's settings. It also sets the share button's callback so each share result
 * is passed on to the serialized m_Callback event. Set ShareItemId before OpenWindow, because the
 * lookup runs there.
 */
using Facebook.Unity;
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A concrete serializable subclass lets the generic UnityEvent be edited in the Inspector.
/// </summary>
[Serializable]
public class UnityFBEvent : UnityEvent<IShareResult> { }

public class UIFBSharingWindow : UIBaseWindow
{
    #region Inspector

    [Header("UIFBSharingWindow")]
    [SerializeField] protected string m_ShareItemId;
    [SerializeField] protected OpenGraphSharingInfoItem m_ShareItem;
    [SerializeField] protected UnityFBEvent m_Callback;

    [SerializeField] protected UISharingFacebookButton m_ShareButton;

    #endregion
    #region Properties

    public UnityFBEvent Callback
    {
        get { return m_Callback; }
    }

    public UISharingFacebookButton ShareButton
    {
        get { return m_ShareButton; }
    }

    public string ShareItemId
    {
        get { return m_ShareItemId; }
        set { m_ShareItemId = value; }
    }

    #endregion

    public override void OpenWindow()
    {
        base.OpenWindow();

        SetShareItem();
        SetShareButton();
    }

    protected virtual void SetShareItem()
    {
        m_ShareItem = MonoSingleton<SharingManager>.Instance.ogSettings.GetItem(m_ShareItemId);
    }

    protected virtual void SetShareButton()
    {
        // Unity's object check skips this when no button is assigned or the button was destroyed.
        if (m_ShareButton)
        {
            m_ShareButton.callback = (result) =>
            {
                EventHelper.SafeCall(m_Callback, result);
            };
        }
    }

}
