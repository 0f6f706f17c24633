/*
 * Shows the DorberoId account overlay and reports through a callback whether it closed normally
 * (true) or failed (false). ShowOverlay stores the callback and sets the overlay language. It then
 * either shows the overlay or first initializes DorberoId, in which case OnInitialized shows it.
 * When the overlay closes, the account id goes to DorberoIdTracker and a one-time reward is
 * offered to registered accounts. The callback then fires and the server account data is
 * refreshed. Facebook token requests from the overlay are answered with the current token, or
 * after a connectivity check and a login.
 */
using Assets.Scripts.Core;
using BackOfficeSDK;
using Facebook.Unity;
using System;
using UnityEngine;

public class DorberoIdOverlayManager : IDorberoIdOverlayListener, IDorberoIdInitializationListener
{
    private Action<bool> _callback;

    private DorberoIdTracker _tracker = new DorberoIdTracker();

    public void ShowOverlay(Action<bool> callback)
    {
        _callback = callback;

        UpdateOverlayLanguage();

        if (DorberoId.IsInitialized)
        {
            DorberoId.Show(this);
        }
        else
        {
            // OnInitialized below calls Show, so both branches end with the overlay shown; if
            // initialization fails, OnInitializationFailed reports false instead.
            DorberoId.Init(this);
        }
    }

    private void UpdateOverlayLanguage()
    {
        string language = Language.CurrentLanguage().ToString();
        // SetLanguage reports whether the code was accepted; when it was not, "en" is set so the
        // overlay still has a language.
        bool success = DorberoId.SetLanguage(language);
        if (!success)
        {
            DorberoId.SetLanguage("en");
        }
    }

    void IDorberoIdOverlayListener.OnOverlayClosed(Account account)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("[DORBERO ID] Overlay closed");
            Debug.LogFormat("[DORBERO ID] Account id: {0}, guest: {1}", account.id, !account.isRegistered);
        }

        _tracker.UpdateUserId(account.id);

        // The reward check runs before the callback, so the reward popup is requested before the
        // caller resumes.
        TryGiveWIDGift();

        if (_callback != null)
        {
            _callback(true);
        }

        GameServer.Instance.UpdateAccountData(null);
    }

    void IDorberoIdOverlayListener.OnOverlayError(string message)
    {
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.LogFormat("[DORBERO ID] Overlay error. Reason: {0}", message);
        }

        if (_callback != null)
        {
            _callback(false);
        }
    }

    void IDorberoIdOverlayListener.OnFacebookLoginRequired(IFacebookTokenCallback facebookTokenCallback)
    {
        if (FacebookActions.IsFacebookLoggedIn())
        {
            facebookTokenCallback.SendToken(AccessToken.CurrentAccessToken.TokenString);
        }
        else
        {
            // Without a Facebook session, connectivity is checked first. With no connection the
            // request is answered with SendError. Otherwise login runs without a window, and
            // OnFbLogin answers with the token or with SendCancelled.
            NetworkUtilities.CheckInternetConnection(
                (res) =>
                {
                    if (res)
                    {
                        // The lambda captures this request's facebookTokenCallback, so the login
                        // result goes back to the overlay request that asked for it.
                        FacebookActions.OnFbLogin += (success) => OnFbLogin(success, facebookTokenCallback);
                        FacebookActions.LoginToFbWithoutWindow();
                    }
                    else
                    {
                        facebookTokenCallback.SendError();
                    }
                }
            );
        }
    }

    void IDorberoIdOverlayListener.OnFacebookUnlinked()
    {

    }

    private void OnFbLogin(bool succes, IFacebookTokenCallback facebookTokenCallback)
    {
        if (succes)
        {
            facebookTokenCallback.SendToken(AccessToken.CurrentAccessToken.TokenString);
        }
        else
        {
            facebookTokenCallback.SendCancelled();
        }
    }

    void IDorberoIdInitializationListener.OnInitialized(Account account)
    {
        _tracker.UpdateUserId(account.id);

        DorberoId.Show(this);
    }

    void IDorberoIdInitializationListener.OnInitializationFailed(Account account, string reason)
    {
        // Both the false result and the no-internet hint happen only when a callback was stored.
        if (_callback != null)
        {
            _callback(false);
            NoInterenConnection();
        }
    }

    public virtual void NoInterenConnection()
    {
        UIHintPopup popup = UIMainController.Instance.GetWindow<UIHintPopup>("HintPopup");
        popup.OpenPopup((PopupCallbackParameters popupParams) => { }, Language.Get("Teams.NoInternet", "Journal"), 2f);
    }

    public void TryGiveWIDGift()
    {
        // GiveWIDGift is set only in ShowReward's popup callback. If the reward window is missing,
        // the flag stays false and a later overlay close tries again.
        if (StorageController.Instance.Progress.GiveWIDGift)
        {
            return;
        }

        if (DorberoId.IsInitialized && DorberoId.CurrentAccount.isRegistered)
        {
            ShowReward();
        }
    }

    public void ShowReward()
    {
        UIBaseRewardPopup popup = UIMainController.Instance.GetWindow<UIBaseRewardPopup>("RewardPopup");

        if (popup != null)
        {
            popup.GiftsPack = ResourceManager.GetGameSettings().dorberoIdReward;
            popup.OpenPopup((PopupCallbackParameters x) =>
            {
                StorageController.Instance.Progress.GiveWIDGift = true;
                GameController.Instance.EventController.UpdateEvents();
            }, false);
        }
    }
}
