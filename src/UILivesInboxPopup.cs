/*
 * Lists incoming requests from RequestsManager and refreshes them when MessagesManager reports
 * gifts. Opening fills the container and subscribes to onGotGifts, and closing unsubscribes, so
 * refreshes arrive only while the window is open.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class UILivesInboxPopup : UIPopupWindow
{
    public UILivesInboxContainer RequestsContainer;
    public List<RequestInfo> Requests;
    [SerializeField] private UICanvasGroupAlpha _requestsBlock;
    [SerializeField] private GameObject _lostConnectionBlock;
    [SerializeField] private GameObject _waitBlock;
    [SerializeField] private UICanvasGroupAlpha _button;

    public override void OpenWindow()
    {
        base.OpenWindow();
        RequestsContainer.UpdateContainer(MonoSingleton<RequestsManager>.Instance.requests);
        SimpleMonoSingleton<MessagesManager>.Instance.onGotGifts += OnGotGifts;
        // Cleared on open; a failed gift fetch shows it again until the next open.
        _lostConnectionBlock.SetActive(false);
    }

    public void OnGotGifts(bool ok)
    {
        if (ok)
        {
            RequestsContainer.UpdateContainer(MonoSingleton<RequestsManager>.Instance.requests);
        }
        else
        {
            _lostConnectionBlock.SetActive(true);
        }
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        SimpleMonoSingleton<MessagesManager>.Instance.onGotGifts -= OnGotGifts;
    }

    public void ProcessAll()
    {
        RequestsContainer.Foreach(delegate(UIRequestItem x)
            {
                // Presses the button of every request except those whose product source is lives.
                if (!(x.Origin.Product.Source is Products.LivesSource))
                {
                    x.OnButtonClick();
                }
            });
    }
}
