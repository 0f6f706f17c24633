/*
 * Shows the player's Facebook friends and sends the checked ones a lives request. OpenWindow
 * subscribes to FacebookActions.OnFacebookFriendsReady, shows the wait block and asks for the
 * friend list. FacebookFriendsReady then shows the lost-connection block, falls through to the
 * invite popup, or fills the container. Update recounts the checked items every frame, which
 * drives the select-all flag, the send button and the count sent to analytics. AskLives collects
 * the checked ids and locks those items while MessagesManager sends the request, then closes the
 * window.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAskLivesPopup : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;
    public UICanvasGroupAlpha _list;
    public UICanvasGroupAlpha _lostConnectionBlock;
    public GameObject _waitBlock;
    public UICanvasGroupAlpha _buttons;
    /// <summary>
    /// Set when the handler is added, and cleared before it is removed, so CloseWindow and
    /// OnDestroy unsubscribe at most once per subscription.
    /// </summary>
    private bool _isSubscridedForFb;
    public bool useTestData;
    private int _selectedFriendsCount;

    /// <summary>
    /// Holds the result of the last Update. CheckAll reads it to toggle: when every item was
    /// checked it unchecks them, otherwise it checks them.
    /// </summary>
    private bool AllSelected = true;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();

        FacebookActions.OnFacebookFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;

        _lostConnectionBlock.SetActive(false);
        _waitBlock.SetActive(true);
        _buttons.SetActive(false);
        _list.SetActive(false);
        FacebookActions.FacebookGetFriendsList();

        // The real request above is still sent; the test list is passed straight through the same
        // handler.
        if (useTestData)
        {
            _waitBlock.SetActive(false);
            FacebookFriendsReady(TestFriendsList.GetTestInvitableFriends());
        }
    }

    /// <summary>
    /// Used when the friend list comes back empty. It closes this popup, then opens the invite
    /// popup with an empty callback and starts an invite.
    /// </summary>
    public void Close()
    {
        CloseWindow();
        var invite = MonoSingleton<UIMainController>.Instance.GetWindow<UIInvitePopup>("InvitePopup");
        invite.OpenPopup(x => {
        });
        invite.Invite();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    private void OnDestroy()
    {
        if (FacebookActions.OnFacebookFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        _waitBlock.SetActive(false);
        // A null list means the request failed, so only the lost-connection block is shown and the
        // list and buttons stay hidden.
        if (list == null)
        {
            _lostConnectionBlock.SetActive(true);
        }
        else
        {
            if (list.Count == 0)
            {
                Close();
            }
            else
            {
                _buttons.SetActive(true);
                _list.SetActive(true);
                FriendsContainer.UpdateContainer(list);
            }
        }
    }

    public void AskLives()
    {
        var lst = new List<string>();

        // An item counts as checked only if it is Active and its image has loaded. Ids get an
        // "fb:" prefix, so id 123 becomes "fb:123".
        FriendsContainer.Foreach(x => {
            if (x.Active && !x.waitForImage)
            {
                lst.Add(string.Format("fb:{0}", x.Origin.UserInfo.Id));
                // Locked items can't be toggled while the request is in flight.
                x.SetInteractable(false);
            }
        });

        SimpleMonoSingleton<MessagesManager>
            .Instance
            .SendRequest(lst.ToArray(), MessagesManager.LIVES_PRODUCT_ID, true, 1, success => {
                // Items are unlocked whether or not the request succeeded.
                FriendsContainer.Foreach(x => {
                    if (x.Active && !x.waitForImage)
                    {
                        x.SetInteractable(true);
                    }
                });
                if (success && MonoSingleton<AnalyticsController>.HasInstance)
                {
                    var data = new DTOFBLives();
                    // Currency is copied into a new dictionary, so the payload keeps the values
                    // from this moment.
                    data.currency = new Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency);
                    data.isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor();
                    data.totalFriendsCount = FacebookActions.GetFacebookFriendsCount();
                    // This is the count from the most recent Update, not a recount of lst.
                    data.selectedFriendsCount = _selectedFriendsCount;
                    MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x => x.AskLives(MonoSingleton<GameController>.Instance.GetHearts(), data));
                }
                // The window closes on success and on failure.
                CloseWindow();
            });
    }

    public void CheckAll()
    {
        foreach (var pair in FriendsContainer.GetAllItems())
        {
            // Items whose image is still loading are left as they are.
            if (!pair.Value.waitForImage)
                pair.Value.Check(!AllSelected);
        }
    }

    public void Update()
    {
        // allselected turns false at the first item that is inactive or still loading. An empty
        // container leaves allselected true and isSelected false, so the flag shows and the send
        // button is disabled.
        var allselected = true;
        var isSelected = false;
        _selectedFriendsCount = 0;

        foreach (var pair in FriendsContainer.GetAllItems())
        {
            if (pair.Value.Active && !pair.Value.waitForImage)
            {
                isSelected = true;
                _selectedFriendsCount++;
            }
            else if (allselected)
            {
                allselected = false;
            }
        }

        SelectAllFlag.SetActive(allselected);
        AllSelected = allselected;
        ButtonObject.interactable = isSelected;
    }
}
