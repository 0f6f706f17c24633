/*
 * Drives the settings popup. OpenWindow reads the current audio, push, language, social-login,
 * Google Play and account state into the toggles and labels. Button handlers call the relevant
 * services and then refresh the affected labels. OnLanguageSwitch re-applies every localized
 * label. FbLoginCallBack is subscribed to FacebookActions.OnFbLogin only when a login or name
 * change starts, and _fbCallBackIsSetted records that subscription so CloseWindow and OnDestroy
 * can remove it. The push toggle listener is added on every open and removed on every close, so
 * opens and closes must stay paired.
 */
using System;
using Assets.Scripts.Core;
using BackOfficeSDK;
using LogSystem;
using Match3Engine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UISettingsWindow : UIPopupWindow, ILocalize
{
    #region keys

    private const string LOG_IN_TEXT_KEY = "SettingsWindow.FBLogIn";
    private const string LOG_OUT_TEXT_KEY = "SettingsWindow.FBLogOut";
    private const string PUSH_ENABLE_TEXT_KEY = "SettingsWindow.PushEnabled";
    private const string PUSH_DISABLED_TEXT_KEY = "SettingsWindow.PushDisabled";
    private const string PROFILE_NAME_TEXT_KEY = "ProfileWindow.Name";
    private const string REPORT_ISSUE_MAIL_TEXT_KEY = "SettingsWindow.ReportIssueMail.Subject";
    private const string CONNECT_TEXT_KEY = "SettingsWindow.Connect";
    private const string USER_ID_TEXT_KEY = "SettingsWindow.GetID";
    /// <summary>
    /// Project name placed in both the subject and the body of the report-issue mail.
    /// </summary>
    private const string PROJECT = "FamilyZoo";

    #endregion
    
    /// <summary>
    /// True while FbLoginCallBack is subscribed to FacebookActions.OnFbLogin. Both places that
    /// subscribe set it, and both places that unsubscribe clear it.
    /// </summary>
    private bool _fbCallBackIsSetted;

    [Header("UISettingsWindow")]
    [SerializeField]
    private GameObject _sharingButton;

    [SerializeField]
    private TMP_Text _fbButtonText;

    [SerializeField]
    private GameObject _gpButton;

    [SerializeField]
    private Toggle _gpToggle;

    [SerializeField]
    private Toggle _musicToggle;

    [SerializeField]
    private Toggle _soundToggle;

    [SerializeField]
    private TMP_Text _languageCodeTextElement;
    
    [SerializeField]
    private GameObject _buttonFacebook;

    [SerializeField]
    private TMP_Text _pushEnableText;

    [SerializeField]
    private Toggle _pushEnableToggle;

    [SerializeField]
    private UIAvatar _profileAvatar;

    [SerializeField]
    private TMP_Text _dorberoIDButtonText;

    [SerializeField] 
    private TMP_Text _getIdButtonText;

    [SerializeField] 
    private GameObject _dorberoIdGiftIcon;
    
    public GameObject testButton;
    /// <summary>
    /// Defaults to true, which hides the Google Play button on every build unless it is switched
    /// off in the inspector.
    /// </summary>
    public bool disableGPButton = true;

    protected override void CreateWindow()
    {
        base.CreateWindow();
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        _musicToggle.isOn = AudioManager.Instance.IsMusicOn();
        _soundToggle.isOn = AudioManager.Instance.IsSoundOn();
        // The toggle is set before the listener is attached, so syncing it to the stored value
        // does not fire OnSwitchPushEnable and re-enable or re-disable notifications.
        _pushEnableToggle.isOn = GameController.PushEnabled;
        _pushEnableToggle.onValueChanged.AddListener(OnSwitchPushEnable);
        UpdatePushText();
        testButton.SetActive(GameController.Instance.GameSettings.IsTest);
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGpButton();
        UpdateShareButton();
        UpdateDorberoIDButton();
        UpdateGetUserIdButtontText();

        int avatarId;
        // If "aid" is missing or not numeric, TryParse leaves avatarId at 0, so GetAvatarById(0)
        // is shown.
        int.TryParse(GameController.Instance.GetUserInput("aid"), out avatarId);
        _profileAvatar.UpdateView(GameController.Instance.GameSettings.avatarsSettings.GetAvatarById(avatarId));
    }

    public override void CloseWindow()
    {
        // The handler is removed on close only when not logged in. After a successful login it
        // stays subscribed until OnDestroy.
        if (_fbCallBackIsSetted && !FacebookActions.IsFacebookLoggedIn())
        {
            _fbCallBackIsSetted = false;
            FacebookActions.OnFbLogin -= FbLoginCallBack;
        }

        base.CloseWindow();
        // Pairs with the AddListener in OpenWindow. Without it, each reopen would add another copy
        // of the push listener.
        _pushEnableToggle.onValueChanged.RemoveListener(OnSwitchPushEnable);
    }

    /// <summary>
    /// Removes the login handler whenever the window is destroyed, logged in or not.
    /// </summary>
    private void OnDestroy()
    {
        if (_fbCallBackIsSetted)
        {
            _fbCallBackIsSetted = false;
            FacebookActions.OnFbLogin -= FbLoginCallBack;
        }
    }

    public void ClickDorberoIdButtonAction()
    {
        // Blocks escape while the overlay is up. The callback clears the block and refreshes both
        // account buttons whether or not the overlay reports success.
        PreventWindowEscape(true);
        DorberoIdOverlayManager overlayManager = new DorberoIdOverlayManager();
        Action<bool>
            callback = delegate(bool success)
            {
                UpdateDorberoIDButton();
                UpdateFacebookButton();
                PreventWindowEscape(false);
            };
        
        overlayManager.ShowOverlay(callback);
    }

    public void UpdateDorberoIDButton()
    {
        // Shows the log-out label only for a registered current account. A null or unregistered
        // account shows the connect label.
        if (BackOfficeSDK.DorberoId.CurrentAccount != null && BackOfficeSDK.DorberoId.CurrentAccount.isRegistered)
        {
            _dorberoIDButtonText.text = Language.Get(LOG_OUT_TEXT_KEY);
        }
        else
        {
            _dorberoIDButtonText.text = Language.Get(CONNECT_TEXT_KEY);
        }

        // Counts as already received only when the storage singleton exists, has loaded data, and
        // its progress has the GiveWIDGift flag set.
        bool hasAlreadyRecivedIDGift = MonoSingleton<StorageController>.HasInstance 
                                       && MonoSingleton<StorageController>.Instance.data != null
            && MonoSingleton<StorageController>.Instance.Progress.GiveWIDGift;
        
        bool isShowGiftIcon = BackOfficeSDK.DorberoId.IsInitialized 
                              && BackOfficeSDK.DorberoId.CurrentAccount.isRegistered;
        
        // The icon shows only while both flags are false. For example, an unregistered account
        // that has not received the gift shows it. Registering or receiving the gift hides it.
        _dorberoIdGiftIcon.SetActive(!hasAlreadyRecivedIDGift && !isShowGiftIcon);
    }

    public void ClickFbButtonAction()
    {
        // Logging out updates the label at once. Logging in is asynchronous, so the label changes
        // only in FbLoginCallBack, and a failed login leaves the log-in label.
        if (FacebookActions.IsFacebookLoggedIn())
        {
            FacebookActions.FacebookLogout();
            _fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY);
        }
        else
        {
            FacebookActions.OnFbLogin += FbLoginCallBack;
            _fbCallBackIsSetted = true;
            FacebookActions.LoginToFbWithInternetChecking();
        }
    }

    public void ClickGpButtonAction()
    {
        if (GplayServices.Connected)
        {
            GplayServices.Disconnect();
            UpdateGpButton();
        }
        else
        {
            // The toggle takes the connection result passed to the callback. The disconnect branch
            // instead re-reads the state through UpdateGpButton.
            GplayServices.InitAndConnect(isManually: true, callBack: (x) => { _gpToggle.isOn = x; });
        }
    }

    public void FbLoginCallBack(bool succes)
    {
        if (succes)
        {
            _fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY);
        }
    }

    public void OnSwitchMusic(bool value) { AudioManager.Instance.SwitchMusic(value); }

    public void OnSwitchSound(bool value) { AudioManager.Instance.SwitchSound(value); }

    public void OnSwitchLanguage()
    {
        UIBaseWindow requestWindow = UIMainController.Instance.GetWindow("LanguageWindow");
        requestWindow.GetComponent<UILanguageWindow>().OpenPopup();
    }

    /// <summary>
    /// Called on language change through ILocalize. It rewrites every localized label; the share
    /// button is not refreshed because it only toggles visibility.
    /// </summary>
    public void OnLanguageSwitch()
    {
        UpdateLanguageCodeText();
        UpdateFacebookButton();
        UpdateGpButton();
        UpdatePushText();

        UpdateDorberoIDButton();
        UpdateGetUserIdButtontText();
    }

    public void UpdatePushText()
    {
        // Follows the toggle's current state rather than reading the stored push setting again.
        _pushEnableText.text = _pushEnableToggle.isOn
            ? Language.Get(PUSH_ENABLE_TEXT_KEY)
            : Language.Get(PUSH_DISABLED_TEXT_KEY);
    }

    public void OnSwitchPushEnable(bool isOn)
    {
        if (isOn)
            OnPushEnabled();
        else
            OnPushDisabled();
    }

    public void OnPushEnabled()
    {
        GameController.Instance.EnablePushNotifications();
        _pushEnableText.text = Language.Get(PUSH_ENABLE_TEXT_KEY);
    }

    public void OnPushDisabled()
    {
        GameController.Instance.DisablePushNotifications();
        _pushEnableText.text = Language.Get(PUSH_DISABLED_TEXT_KEY);
    }

    public void OnChangeNameButtonClick()
    {
        // Subscribes before opening the name popup, so a login made from that popup also updates
        // this window's button. Setting the flag lets close or destroy remove it.
        FacebookActions.OnFbLogin += FbLoginCallBack;
        _fbCallBackIsSetted = true;

        UserInputPopupParameters parameters = new UserInputPopupParameters
        {
            Text = Language.Get(PROFILE_NAME_TEXT_KEY),
            CharacterLimit = 15,
            InitialValue = GameController.Instance.GetUserInput("name"),
        };
        UIUserInputWindow UserInputWindow = UIMainController.Instance.GetWindow<UIUserInputWindow>("UserInput");
        UserInputWindow.OpenPopup(OnNameChanged, parameters);
    }

    private void OnNameChanged(PopupCallbackParameters obj)
    {
        // A non-string CustomData becomes null. A null or empty name, or any callback type other
        // than Accepted, leaves the name unchanged.
        var name = obj.CustomData as string;

        if (obj.CallbackType == PopupCallbackType.Accepted && !String.IsNullOrEmpty(name))
        {
            GameController.Instance.SetUserInput("name", name);

            // Only the name argument carries data; every other argument is int.MinValue or null.
            RALSARIO.Referrals.RefferalsManager.GetInstance()
                .SaveUser(name, null, int.MinValue, int.MinValue, int.MinValue, int.MinValue, null, int.MinValue, null,
                    null, null, null, null);

            // The avatar is re-read because the input window stores the chosen "aid" before
            // calling back.
            int avatarId;
            int.TryParse(GameController.Instance.GetUserInput("aid"), out avatarId);
            _profileAvatar.UpdateView(GameController.Instance.GameSettings.avatarsSettings.GetAvatarById(avatarId));
        }
    }

    public void OpenTournamentCupPopup()
    {
        // The settings window closes first. The profile-open event is then tracked, and the cup
        // popup goes into the window queue rather than opening over settings.
        CloseWindow();

        //Track profile event open
        DTOTrackProfile dto = new DTOTrackProfile("Open");
        AnalyticsController.Instance.Call<IProfileHandler>(handler => handler.TrackProfile(dto));
        UIMainController.Instance.GetWindow<UITournamentCupPopup>("TournamentCupPopup")
            .OpenWindowInQueue();
    }

    public void OnGetFbIdButtonClick()
    {
        // Copies the server id to the clipboard, then opens a popup confirming the copy.
        UniClipboard.SetText(GameServer.Instance.GetActualId);
        UIBaseWindow window = UIMainController.Instance.GetWindow("CopyIDPopup");
        window.OpenWindow();
    }

    public void OpenSupportWindowOnButtonClick()
    {
        // With this local flag false, the call uploads logs and shows the FAQ. The selector window
        // is reached through OpenSupportWindowOnButtonClickDefault.
        bool supportOffersEnabled = false;
        if (supportOffersEnabled)
        {
            UIBaseWindow window = UIMainController.Instance.GetWindow("SupportWindow");
            window.GetComponent<UISelectorWindow>().OpenWindow(OnReportIssueButtonClick);
        }
        else
        {
            LogManager.Instance.UploadToServer();
            BackOffice.ShowFAQ();
        }
    }

    public void OpenSupportWindowOnButtonClickDefault()
    {
        UIBaseWindow window = UIMainController.Instance.GetWindow("SupportWindow");
        window.GetComponent<UISelectorWindow>().OpenWindow(OnReportIssueButtonClick);
    }

    public void OnReportIssueButtonClick(string subjectKey)
    {
        LogManager.Instance.UploadToServer();
        string supportMail = "support@studio.example";
        // The subject is built as the localized subject, then the project, then the chosen subject
        // key, separated by "»".
        string emailSubject = $"{Language.Get(REPORT_ISSUE_MAIL_TEXT_KEY)} » {PROJECT} » {subjectKey}";

        // With no LevelLoadController, the mail reports the Default type, an empty level key and
        // the last completed level from saved progress.
        Match3Type match3Type = !LevelLoadController.HasInstance ? Match3Type.Default : LevelLoadController.Match3Type;

        string levelKey = !LevelLoadController.HasInstance ? string.Empty : LevelLoadController.LevelKey;

        int level = !LevelLoadController.HasInstance
            ? GameController.Instance.GetProgress().LastLevelCompleted
            : LevelLoadController.CurrentLevel;

        string body = AppUtils.GetReportIssueMail(GameController.Instance.GetCoins(), match3Type, levelKey, level,
            PROJECT, subjectKey);

        Debug.LogError(supportMail);
        Debug.LogError(emailSubject);
        Debug.LogError(body);

        AppUtils.SendEmail(supportMail, emailSubject, body);
    }

    public void OnRateUsButtonClick()
    {
        // The store page that opens depends on the build type.
        if (GeneralSettings.IsAmazonBuild())
        {
            AppUtils.OpenLinkInNewTab("https://www.studio.example/game");
        }
        else
        {
            AppUtils.OpenLinkInNewTab("https://play.google.com/store/apps/details?id=com.studio.game");
        }

        // The rate event is tracked only when an analytics instance exists; the link opens either
        // way.
        if (AnalyticsController.HasInstance)
        {
            DTORateApp data = new DTORateApp("settings", "user");
            AnalyticsController.Instance.Call<ISocialHandler>(x => x.RateApp(data));
        }
    }

    public void OnVisitFacebookButtonClick() { AppUtils.OpenLinkInNewTab("https://www.facebook.com/examplegamepage/"); }

    public void OnVisitYoutubeButtonClick() { AppUtils.OpenLinkInNewTab("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID/"); }

    public void OnVisitInstagramButtonClick() { AppUtils.OpenLinkInNewTab("https://www.instagram.com/examplegamepage/"); }

    public void OnVisitTwitterButtonClick() { AppUtils.OpenLinkInNewTab("https://twitter.com/ExampleGamePage/"); }

    public void OnVisitPrivacyPolicyButtonClick() { AppUtils.OpenLinkInNewTab("https://www.studio.example/en/privacy-and-cookie-policy/"); }

    public void OnShareButtonClick()
    {
        UIGameWindow gameUI = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");

        // Sharing is delegated to the game UI window and does nothing if that window is not found.
        if (gameUI != null)
        {
            gameUI.OnShareButtonClick();
        }
    }

    public void UpdateShareButton()
    {
        // The share button is optional. When it is assigned, the game's sharing settings decide
        // whether it is visible.
        if (_sharingButton != null)
        {
            GameSettings gameSettings = GameController.Instance.GameSettings;
            _sharingButton.SetActive(gameSettings.sharingSettings.enableNativeShareSettingsWindow);
        }
    }

    public void UpdateGetUserIdButtontText()
    {
        var id = GameServer.Instance.GetActualId;

        if (!String.IsNullOrEmpty(id))
        {
            // The localized template receives the id as its first format argument. An empty or
            // null id clears the label.
            _getIdButtonText.text = string.Format(Language.Get(USER_ID_TEXT_KEY), id);
        }
        else
        {
            _getIdButtonText.text = string.Empty;
        }
    }

    private void UpdateFacebookButton()
    {
        if (FacebookActions.IsFacebookLoggedIn())
        {
            _fbButtonText.text = Language.Get(LOG_OUT_TEXT_KEY);
        }
        else
        {
            _fbButtonText.text = Language.Get(LOG_IN_TEXT_KEY);
        }
    }

    private void UpdateGpButton()
    {
        // Hidden on IsAmazonBuild or when disableGPButton is set. Otherwise the toggle reads on if
        // the service is connected or the saved preference says it was.
        if (GeneralSettings.IsAmazonBuild() || disableGPButton)
        {
            _gpButton.SetActive(false);
        }
        else
        {
            _gpButton.SetActive(true);
            _gpToggle.isOn = GplayServices.Connected || GplayServices.ConnectedPrefs;
        }
    }

    /// <summary>
    /// Shows the current language value's ToString output, not a localized name.
    /// </summary>
    private void UpdateLanguageCodeText() { _languageCodeTextElement.text = Language.CurrentLanguage().ToString(); }
}
