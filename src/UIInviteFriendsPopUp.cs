/*
 * Lets the player pick Facebook friends and send them invites. OpenPopup does not open the window
 * itself but stores the callback and asks FacebookActions to try the invite flow. OpenWindow shows
 * a wait block, subscribes to the invitable-friends event and requests the list.
 * FacebookFriendsReady either fills the container or, for an empty list, checks permissions and
 * shows the no-friends state or waits once more. Update recounts selected friends every frame to
 * drive the select-all flag and the invite button, and InviteFriends sends requests for the
 * selected friends and then reports analytics.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Facebook.Unity;

public class UIInviteFriendsPopUp : UIPopupWindow
{
    public UIFriendsContainer FriendsContainer;
    public GameObject SelectAllFlag;
    public Button ButtonObject;
    public UICanvasGroupAlpha NoFriendsLabel;
    public UICanvasGroupAlpha _list;
    public GameObject _waitBlock;
    public UICanvasGroupAlpha _buttons;

    /// <summary>
    /// True while FacebookFriendsReady is attached, so close and destroy detach it at most once.
    /// </summary>
    private bool _isSubscridedForFb;
    /// <summary>
    /// Reset on each open; allows a single resubscribe after a permission check fails.
    /// </summary>
    private int _permissionRequestsCounter;

    /// <summary>
    /// Mirrors the select-all state from the last Update; CheckAll toggles against it.
    /// </summary>
    private bool AllSelected = true;
    /// <summary>
    /// Recomputed every Update and read when the invite analytics are built.
    /// </summary>
    private int _selectedFriendsCount;

    protected override void CreateWindow()
    {
        base.CreateWindow();
        FriendsContainer.Init();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _permissionRequestsCounter = 0;
        NoFriendsLabel.SetActive(false);
        _waitBlock.SetActive(true);
        _list.SetActive(false);
        _buttons.SetActive(false);
        
        // Subscribes before the request so a reply raised during the request is still handled.
        FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
        _isSubscridedForFb = true;
        FacebookActions.FacebookGetInvitableFriends();
    }

    public override void OpenPopup(Action<PopupCallbackParameters> callback, bool queue = false)
    {
        // The base OpenPopup is not called here; the window is opened by the Facebook flow, if at
        // all.
        _callback = callback;
        FacebookActions.TryOpenInviteFriends();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        // Detaches only when the handler was attached by this popup.
        if (FacebookActions.OnFacebookInvitableFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void Close()
    {
        CloseWindow();
    }

    void OnDestroy()
    {
        if (FacebookActions.OnFacebookInvitableFriendsReady != null && _isSubscridedForFb)
        {
            _isSubscridedForFb = false;
            FacebookActions.OnFacebookInvitableFriendsReady -= FacebookFriendsReady;
        }
    }

    public void FacebookFriendsReady(List<FacebookActions.FriendInfo> list)
    {
        if (list == null || list.Count == 0)
        {
            // A null or empty list leads to a permission check instead of showing the list.
            FacebookActions.CheckPermissions(delegate(bool canUseFriends)
            {
                _waitBlock.SetActive(false);
                if (!canUseFriends)
                {
                    // After one failed retry the popup stays with the wait block hidden and no
                    // list.
                    if (_permissionRequestsCounter > 0)
                        return;
                    _permissionRequestsCounter++;
                    // Waits for the next friends delivery without making a new request.
                    FacebookActions.OnFacebookInvitableFriendsReady += FacebookFriendsReady;
                    _isSubscridedForFb = true;
                }
                else
                {
                    NoFriendsAction();
                }
            });
        }
        else
        {
            _waitBlock.SetActive(false);
            _list.SetActive(true);
            _buttons.SetActive(true);
            FriendsContainer.UpdateContainer(list);
        }
    }

    public void InviteFriends()
    {
        // Only friends that are checked and whose image has finished loading are invited.
        List<string> lst = new List<string>();
        FriendsContainer.Foreach(delegate(UIFriend x)
        {
            if (x.Active && !x.waitForImage)
            {
                lst.Add(x.Origin.UserInfo.Id);
            }
        });
        // The list is dimmed to half alpha and locked while the request is pending.
        _waitBlock.SetActive(true);
        _buttons.SetActive(false);
        _list.SetInteractable(false);
        _list.canvasGroup.alpha = 0.5f;
        FacebookActions.InviteFriends(lst, delegate(IAppRequestResult result)
            {
                _waitBlock.SetActive(false);
                _buttons.SetActive(true);
                _list.SetInteractable(true);
                _list.canvasGroup.alpha = 1f;
                // On cancel or error the UI is restored but the selection is kept and nothing is
                // reported.
                if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                {
                    return;
                }
                // After a successful send, the invited friends are unchecked.
                FriendsContainer.Foreach(delegate(UIFriend x)
                {
                    if (x.Active && !x.waitForImage)
                    {
                        x.Check(false);
                    }
                });
                
                // selectedFriendsCount still holds the count from the last Update, since the
                // unchecking above is only counted on the next frame.
                var data = new DTOInvite()
                {
                    selectedFriendsCount = _selectedFriendsCount,
                    levelId = MonoSingleton<GameController>.Instance.GetMatch3Level(string.Empty, Match3Engine.Match3Type.Default),
                    livesBalance = MonoSingleton<GameController>.Instance.GetHearts(),
                    isDepositor = MonoSingleton<StorageController>.Instance.IAPHistory.IsDepositor(),
                    currency = new Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency),
                    triggeredBy = "user",
                    screenSource = "default",
                };
                AnalyticsController.Instance.Call<ISocialHandler>(x => x.Invite(data));
            });
    }

    public void CheckAll()
    {
        // If all were selected this unchecks everyone, otherwise checks everyone; friends still
        // waiting for their image are left alone.
        foreach (KeyValuePair<string, UIFriend> pair in FriendsContainer.GetAllItems())
        {
            if (!pair.Value.waitForImage)
            {
                pair.Value.Check(!AllSelected);
            }
        }
    }

    private void NoFriendsAction()
    {
        NoFriendsLabel.SetActive(true);
        ButtonObject.gameObject.SetActive(false);
        SelectAllFlag.SetActive(false);
    }

    public void Update()
    {
        // With no friends at all, selectedAll stays true and selectedAny false, so the flag shows
        // but the invite button is disabled.
        bool selectedAll = true;
        bool selectedAny = false;
        _selectedFriendsCount = 0;
        foreach (UIFriend item in FriendsContainer.GetAllItems().Values)
        {
            if (item.Active && !item.waitForImage)
            {
                selectedAny = true;
                _selectedFriendsCount++;
            }
            else if (selectedAll)
            {
                selectedAll = false;
            }
        }
        SelectAllFlag.SetActive(selectedAll);
        AllSelected = selectedAll;
        ButtonObject.interactable = selectedAny;
    }
}
