

/*
 * Connects the game to Facebook through the Facebook Unity SDK. It starts the SDK, logs in with
 * read permissions, loads the friend and invitable-friend lists from the Graph API, builds a
 * UserInfo profile, sends app requests for invites and lives, and downloads avatars into a shared
 * cache. All state is static and shared: the cached login flag, the friend lists, the total friend
 * count and several one-shot callbacks. After a successful login, FacebookOnLogin refreshes server
 * data, requests friends, fires OnFbLogin once and then runs any pending action queued by the
 * TryOpen methods. Most ready-callbacks are set to null after they fire, so a caller must
 * subscribe again before each request.
 */
using SimpleJSON;

using RALSARIO.Referrals;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using Facebook.Unity;
using Assets.Scripts;

/// <summary>
/// Every member is static, so every caller shares one login state, one friend cache and one set of
/// pending callbacks.
/// </summary>
public static class FacebookActions
{
    /// <summary>
    /// ParseFriends fills one of these for each entry in a Graph "data" array, taking the url and
    /// the silhouette flag from picture.data.
    /// </summary>
    public class FriendInfo
    {
        public string Id;
        public string Name;
        public string PictureUrl;
        public bool PictureIsSilhouette;
    }

    /// <summary>
    /// Built only by ParseAndSendUserProfile: missing text fields become empty strings, Age is 0
    /// when there is no birthday, SocialTypeId is always 1, and InGameFriends is the size of
    /// _friends when the profile is parsed.
    /// </summary>
    public class UserInfo
    {
        public string Id;
        public string Gender;
        public string FirstName;
        public string LastName;
        public string Email;
        public string Locale;
        public string Birthday;
        public string AvatarUrl;
        public string Hometown;
        public int SocialTypeId;
        public int InGameFriends;
        public int TotalFriends;
        public int Age;
        public string FullName;
    }

    public enum RequestType
    {
        AskGift,
        IncomingGift
    }

    /// <summary>
    /// RewardedCoins makes the next successful login grant the configured coin reward once; the
    /// value then goes back to None.
    /// </summary>
    public enum FbLoginRewardedType
    {
        None,
        RewardedCoins
    }

    public delegate void FbLoginCallBack(bool succes);

    public delegate void FbReminderCall();

    /// <summary>
    /// Stays null until a profile response has been parsed after SendUserProfile.
    /// </summary>
    public static FacebookActions.UserInfo User;

    /// <summary>
    /// The login entry points set this before they check FB.IsLoggedIn, so the value is stored even
    /// when they return early, and it waits for the next successful FacebookOnLogin.
    /// </summary>
    private static FbLoginRewardedType _rewardedType = FbLoginRewardedType.None;

    /// <summary>
    /// One-shot: InvokeFacebookFriendsReady calls it and then sets it to null. It can receive null
    /// when the friends response has no "data" entry.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookFriendsReady;
    public static UnityAction<bool> OnFacebookLoginReady;
    /// <summary>
    /// One-shot in the same way: it is set to null after each delivery, whether the list came from
    /// the cache or from a new response.
    /// </summary>
    public static UnityAction<List<FriendInfo>> OnFacebookInvitableFriendsReady;

    /// <summary>
    /// CheckFbLoginCallBack fires this and then clears every subscriber. FacebookOnInit fires it
    /// without clearing it.
    /// </summary>
    public static event FacebookActions.FbLoginCallBack OnFbLogin;
    public static event Action OnFbLogout;
    public static event FacebookActions.FbReminderCall OnCallFbReminder;

    public static bool IsFriendsReceived { get; private set; }
    /// <summary>
    /// True after a login attempt that ended without a logged-in session, and false after a
    /// successful one.
    /// </summary>
    public static bool UserIgnoredFBLogin { get; private set; }

    /// <summary>
    /// FacebookOnInit calls this when the SDK restores an existing session. FacebookOnLogin passes
    /// it to GameServer.UpdateAccountData.
    /// </summary>
    public static Action OnGetLoginFromServerWithFacebookCallback { get; set; }

    private const string FRIENDS_NOTIFICATION_TEXT_KEY = "InviteFriends.NotificationMessage";

    /// <summary>
    /// Each response and each logout replaces this with a new list instead of clearing it. An empty
    /// list means "not loaded", so FacebookGetFriendsList requests the list again.
    /// </summary>
    private static List<FriendInfo> _friends = new List<FriendInfo>();

    /// <summary>
    /// Read from summary.total_count in a friends response when that entry is present. Logout
    /// resets it to 0.
    /// </summary>
    private static int totalFriendsCount = 0;

    private static List<FriendInfo> _invitableFriends = new List<FriendInfo>();

    /// <summary>
    /// Returns the cached flag set at init, login and logout, not a fresh FB.IsLoggedIn query.
    /// </summary>
    public static bool IsFacebookLoggedIn()
    {
        return _isLoggedIn;
    }

    /// <summary>
    /// Action to run once after login succeeds, queued by the TryOpen methods. It is cleared when
    /// login fails or the sign-in popup is denied.
    /// </summary>
    private static Action _internalFbLoginCallBack;

    /// <summary>
    /// Only one permission check can wait at a time; a second CheckPermissions call replaces the
    /// first callback.
    /// </summary>
    private static Action<bool> _checkPermissionCallBack;
    public static Action<bool> FbRequestCallBack;

    /// <summary>
    /// Assigned only after GetFBRequestInfo has walked every request id.
    /// </summary>
    private static List<string> _fbInvitersIds;

    private static bool _isLoggedIn = false;
    private static bool _isInit = false;

    private static string _userId;

    /// <summary>
    /// Starts a chain: profile request, then OnUserProfile, then the friend list, then
    /// FriendsReady, then parsing. OnUserInfoReady therefore fires only after friends arrive, and
    /// never when FacebookGetFriendsList returns early because the cached flag is false.
    /// </summary>
    public static void SendUserProfile()
    {
        var callback = new FacebookDelegate<IGraphResult>(OnUserProfile);
        FB.API("/me?fields=id,gender,first_name,last_name,email,hometown,picture.type(large),locale,birthday", HttpMethod.GET, callback);
    }

    public static event Action<FacebookActions.UserInfo> OnUserInfoReady;

    private static IGraphResult _userProfile;

    /// <summary>
    /// The profile is stored before the friends request starts, because FriendsReady parses it
    /// later. FriendsReady is added with +=, and OnFacebookFriendsReady is nulled after firing, so
    /// the subscription lasts for a single delivery. With friends already cached, that delivery
    /// happens at once.
    /// </summary>
    private static void OnUserProfile(IGraphResult result)
    {
        _userProfile = result;

        OnFacebookFriendsReady += FriendsReady;
        FacebookGetFriendsList();
    }

    /// <summary>
    /// The list argument is ignored. Parsing waits for this point only so that InGameFriends can
    /// read the updated _friends.
    /// </summary>
    private static void FriendsReady(List<FriendInfo> friends)
    {
        ParseAndSendUserProfile(_userProfile);
    }

    /// <summary>
    /// Missing string fields default to empty. FullName simply joins the two parts, so first name
    /// "Ann" with no last name gives "Ann ".
    /// </summary>
    private static void ParseAndSendUserProfile(IGraphResult result)
    {
        string id = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "id") ?? string.Empty;
        string gender = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "gender") ?? string.Empty;
        string firstName = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "first_name") ?? string.Empty;
        string lastName = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "last_name") ?? string.Empty;
        string email = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "email") ?? string.Empty;
        string locale = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "locale") ?? string.Empty;
        string birthday = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "birthday") ?? string.Empty;
        var details = Utilities.GetValueOrDefault<Dictionary<string, object>>(result.ResultDictionary, "picture");
        // This reads the "picture" object with a "data" entry, which the fields in SendUserProfile
        // ask for. When it is absent the avatar url stays empty.
        var pictureDetails = details?["data"] as Dictionary<string, object>;
        var imageUrl = pictureDetails?["url"] as string ?? string.Empty;
        var hometown = string.Empty;
        // Only the nested "name" is used. When hometown is present but has no string name,
        // Hometown becomes null rather than empty.
        var ho = Utilities.GetValueOrDefault<Dictionary<string, object>>(result.ResultDictionary, "hometown");
        if (ho != null)
        {
            hometown = ho["name"] as string;
        }

        UserInfo userInfo = new UserInfo()
        {
            Id = id,
            Gender = gender,
            Age = !string.IsNullOrEmpty(birthday) ? GetAge(birthday) : 0,
            FirstName = firstName,
            LastName = lastName,
            FullName = firstName + " " + lastName,
            Email = email,
            Locale = locale,
            Birthday = birthday,
            AvatarUrl = imageUrl,
            Hometown = hometown,
            InGameFriends = _friends.Count,
            TotalFriends = totalFriendsCount,
            SocialTypeId = 1
        };
        User = userInfo;
        EventHelper.SafeCall(OnUserInfoReady, User);
    }

    /// <summary>
    /// Subtracts the years, then takes one off when this year's birthday is still ahead. For a June
    /// birthday checked in March 24 years later, age is 24, and the birth date is later than today
    /// minus 24 years, so the result is 23. DateTime.Parse throws FormatException for text it
    /// cannot read, and nothing here catches it.
    /// </summary>
    private static int GetAge(string birthday)
    {
        var birth = DateTime.Parse(birthday, CultureInfo.InvariantCulture);
        var today = DateTime.Today;
        var age = today.Year - birth.Year;
        if (birth.Date > today.AddYears(-age))
            age--;
        return age;
    }

    /// <summary>
    /// Both init fields hold the same FacebookOnInit delegate. Each one is created on first use and
    /// then reused.
    /// </summary>
    private static InitDelegate InitWindowsCallBack;

    private static InitDelegate InitWebCallBack;

    /// <summary>
    /// Does nothing once the SDK is initialized. In that case FacebookOnInit does not run again, so
    /// the cached flags are not refreshed.
    /// </summary>
    public static void InitFbSdk()
    {
        Debug.Log("InitFbSdk");
        if (!FB.IsInitialized)
        {
            if (InitWindowsCallBack == null)
                InitWindowsCallBack = FacebookOnInit;
            FB.Init(InitWindowsCallBack);
        }
    }

    public static void InitFbWebSdk()
    {
        Debug.Log("InitFbSdk");
        if (!FB.IsInitialized)
        {
            if (InitWebCallBack == null)
                InitWebCallBack = FacebookOnInit;
            FB.Init(InitWebCallBack);
        }
    }

    /// <summary>
    /// Copies the SDK state into the cached flags. A session restored at startup shows the invite
    /// button, notifies OnFbLogin without clearing it and calls the server callback. Unlike
    /// FacebookOnLogin, it does not request friends.
    /// </summary>
    private static void FacebookOnInit()
    {
        _isInit = FB.IsInitialized;
        _isLoggedIn = FB.IsLoggedIn;
        if (_isInit)
        {
            FB.ActivateApp();
            Debug.Log("fb is logged in:" + FB.IsLoggedIn);

            if (_isLoggedIn)
            {
                Debug.Log("_isLoggedIn 1");
                AppUtils.ShowInviteButton();
                if (OnFbLogin != null)
                {
                    Debug.Log("_isLoggedIn 2");
                    OnFbLogin(_isLoggedIn);
                }
                EventHelper.SafeCall(OnGetLoginFromServerWithFacebookCallback);
            }
        }
        else
        {
            Debug.Log("Problem starting Facebook API");
        }
    }

    /// <summary>
    /// Выход из аккаунта
    /// </summary>
    public static void FacebookLogout()
    {
        // Before the SDK is initialized there is no session, so the cached state is left as it is.
        if (!FB.IsInitialized)
            return;

        FB.LogOut();
        _isLoggedIn = false;
        // New empty lists make the next friends request go to Facebook instead of returning the
        // previous account's cache.
        _friends = new List<FriendInfo>();
        _invitableFriends = new List<FriendInfo>();
        totalFriendsCount = 0;

        OnFbLogout?.Invoke();
        // Passes null where the login path passes OnGetLoginFromServerWithFacebookCallback.
        GameServer.Instance.UpdateAccountData(null);
    }

    /// <summary>
    /// Same as LoginToFbWithInternetChecking but without the background window. With no connection,
    /// the lost-connection popup opens with an empty callback and no login is tried.
    /// </summary>
    public static void LoginToFbWithInternetCheckingWithoutWindow(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
    {
        _rewardedType = rewardedType;
        if (FB.IsLoggedIn)
            return;

        NetworkUtilities.CheckInternetConnection(res =>
        {
            if (res)
                LoginToFbWithoutWindow();
            else
                MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB(x => { });
        });
    }

    /// <summary>
    /// Opens the BackForFb background and ties its close handler to OnFbLogin. CheckFbLoginCallBack
    /// removes that handler along with all others once login ends. If there is no connection, it is
    /// removed here and the window closes.
    /// </summary>
    public static void LoginToFbWithInternetChecking(FbLoginRewardedType rewardedType = FbLoginRewardedType.None)
    {
        _rewardedType = rewardedType;
        if (FB.IsLoggedIn)
            return;
        UIFacebookBackGround fbBackground = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookBackGround>("BackForFb");

        if (fbBackground != null)
        {
            fbBackground.OpenWindow();
            OnFbLogin += fbBackground.CloseFbNativeLoginWindowCallBack;
        }

        NetworkUtilities.CheckInternetConnection(res =>
        {
            if (res)
                LoginToFb();
            else
            {
                if (fbBackground != null)
                {
                    OnFbLogin -= fbBackground.CloseFbNativeLoginWindowCallBack;
                    fbBackground.CloseWindow();
                }
                MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupCheckConnectionFB(x => { });
            }
        });
    }

    /// <summary>
    /// The result goes to FacebookOnLogin, which updates the cached state and runs the pending
    /// actions.
    /// </summary>
    public static void LoginToFbWithoutWindow()
    {
        var permissions = new List<string>()
        {
            "public_profile",
            "email",
            "user_friends"
        };
        
        FB.LogInWithReadPermissions(permissions, FacebookOnLogin);
    }

    /// <summary>
    /// Opens the background window again after starting login, when UIMainController exists.
    /// </summary>
    private static void LoginToFb()
    {
        Debug.Log("LoginToFb");

        LoginToFbWithoutWindow();

        if (MonoSingleton<UIMainController>.HasInstance)
        {
            UIFacebookBackGround fb = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
            if (fb != null)
                fb.OpenWindow();
        }
    }

    /// <summary>
    /// Asks for the same permissions as LoginToFbWithoutWindow but sends the result to
    /// OnGetPermissions, which does not update _isLoggedIn.
    /// </summary>
    private static void LoginWithPermissions()
    {
        var permissions = new List<string>()
        {
            "public_profile",
            "email",
            "user_friends"
        };
        FB.LogInWithReadPermissions(permissions, OnGetPermissions);
    }

    /// <summary>
    /// Does not inspect the result. It requests friends, which does nothing unless _isLoggedIn is
    /// already true, then runs the pending action once whether or not the user granted anything.
    /// </summary>
    private static void OnGetPermissions(ILoginResult result)
    {
        FacebookGetFriendsList();
        if (_internalFbLoginCallBack != null)
        {
            _internalFbLoginCallBack();
            _internalFbLoginCallBack = null;
        }
    }

    /// <summary>
    /// Order matters: flags first, then server refresh and the one-time reward, then friends, then
    /// OnFbLogin, which closes the background window. The queued action such as opening invites
    /// runs last, once the session is in place.
    /// </summary>
    private static void FacebookOnLogin(ILoginResult result)
    {
        _isLoggedIn = FB.IsLoggedIn;
        Debug.Log("fb on login:" + FB.IsLoggedIn);
        UserIgnoredFBLogin = !_isLoggedIn;

        WebGLUtils.AppFocus();

        if (FB.IsLoggedIn)
        {
            AppUtils.ShowInviteButton();
            Debug.Log("Facebook login ok");
            GameServer.Instance.UpdateAccountData(OnGetLoginFromServerWithFacebookCallback);

            GameServer.Instance.StartUpdater();

            if (_rewardedType == FbLoginRewardedType.RewardedCoins)
            {
                MonoSingleton<GameController>.Instance.TryAddRewardFBCoins(ResourceManager.GetGameSettings().facebook_login_reward_coins);
                _rewardedType = FbLoginRewardedType.None;
            }
            FacebookGetFriendsList();

            CheckFbLoginCallBack();

            // Each successful login adds another handler to OnGameReady. The handler passes only
            // the current token's user id to SaveUser; every other argument is null or
            // int.MinValue.
            GameController.OnGameReady += () =>
            {
                {
                    var manager = RefferalsManager.GetInstance();
                    var currentUserId = AccessToken.CurrentAccessToken.UserId;
                    manager.SaveUser(null, null, int.MinValue, int.MinValue, int.MinValue, int.MinValue, null, int.MinValue, currentUserId, null, null, null, null);
                }
            };

            if (_internalFbLoginCallBack != null)
            {
                _internalFbLoginCallBack();
                _internalFbLoginCallBack = null;
            }
        }
        else
        {
            // A failed login drops the queued action, so an invite or lives popup requested before
            // login never opens.
            _internalFbLoginCallBack = null;

            if (ResourceManager.GetGeneralSettings().DebugMode)
                Debug.Log("Problem logging in to facebook");
            CheckFbLoginCallBack();
        }
    }

    /// <summary> Вызывается при активации логина и ошибке в FB </summary>
    private static void CheckFbLoginCallBack()
    {
        // Subscribers are removed right after the call, so each one hears exactly one login
        // result.
        if (OnFbLogin != null)
        {
            OnFbLogin(_isLoggedIn);
            OnFbLogin = null;
        }
    }

    /// <summary>
    /// When logged out, opens the sign-in popup if the player has never logged in, and otherwise
    /// starts login directly. In both cases OpenFbInviteFriends is queued and runs when
    /// FacebookOnLogin or OnGetPermissions succeeds.
    /// </summary>
    public static void TryOpenInviteFriends()
    {
        if (_isLoggedIn)
        {
            OpenFbInviteFriends();
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                var fbWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
                fbWindow.needShowButton = true;
                fbWindow.OpenPopup(x =>
                {
                    if (x.CallbackType == PopupCallbackType.Denied)
                    {
                        _internalFbLoginCallBack = null;
                    }
                }, false);
            }
            else
            {
                LoginToFbWithInternetChecking(FbLoginRewardedType.None);
            }

            // Assigned after the popup or login has started. Denying the popup clears it again.
            _internalFbLoginCallBack = OpenFbInviteFriends;
        }
    }

    /// <summary>
    /// Same flow as TryOpenInviteFriends, with OpenAskLives as the queued action.
    /// </summary>
    public static void TryOpenAskLives()
    {
        if (_isLoggedIn)
        {
            OpenAskLives();
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                var fbWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
                fbWindow.needShowButton = true;
                fbWindow.OpenPopup(x =>
                {
                    if (x.CallbackType == PopupCallbackType.Denied)
                    {
                        _internalFbLoginCallBack = null;
                    }
                }, false);
            }
            else
            {
                LoginToFbWithInternetChecking(FbLoginRewardedType.None);
            }

            _internalFbLoginCallBack = OpenAskLives;
        }
    }

    private static void OpenAskLives()
    {
        var fbWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIAskLivesPopup>("AskLivesPopup");
        fbWindow.OpenPopup(x =>
        {
        }, false);
    }

    /// <summary>
    /// Same flow as TryOpenInviteFriends, with OpenSendLives as the queued action.
    /// </summary>
    public static void TryOpenSendLives()
    {
        if (_isLoggedIn)
        {
            OpenSendLives();
        }
        else
        {
            if (!StorageController.Instance.Progress.EverLoginToFacebook)
            {
                var fbWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
                fbWindow.needShowButton = true;
                fbWindow.OpenPopup(x =>
                {
                    if (x.CallbackType == PopupCallbackType.Denied)
                    {
                        _internalFbLoginCallBack = null;
                    }
                }, false);
            }
            else
            {
                LoginToFbWithInternetChecking(FbLoginRewardedType.None);
            }

            _internalFbLoginCallBack = OpenSendLives;
        }
    }

    private static void OpenSendLives()
    {
        var fbWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UISendLivesPopup>("SendLivesPopup");
        fbWindow.OpenPopup(x =>
        {

        }, false);
    }

    public static void CreateNotification()
    {
    }

    /// <summary>
    /// Does nothing when invites are disabled in game settings. Otherwise the configured type
    /// chooses between the native request dialog, the sharing window and the invitable-friends
    /// popup.
    /// </summary>
    public static void OpenFbInviteFriends()
    {
        var inviteFriendsSettings = ResourceManager.GetGameSettings().inviteFriendsSettings;

        if (!inviteFriendsSettings.enableInviteFriends)
        {
            return;
        }

        switch (inviteFriendsSettings.inviteType)
        {
            case GameSettings.InviteFriendsInfo.InviteType.native_invite_dialogue:
                InviteFriends(null);
                break;
            case GameSettings.InviteFriendsInfo.InviteType.share:
                UIInviteFriendsFBSharingWindow inviteFBSharingWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIInviteFriendsFBSharingWindow>("InviteFriendsFBSharingWindow");
                if (inviteFBSharingWindow != null)
                {
                    inviteFBSharingWindow.ShareItemId = "InviteFriends";
                    inviteFBSharingWindow.OpenWindowInQueue();
                }
                else
                {
                    Debug.LogError("inviteFBSharingWindow is absent!");
                }
                break;
            case GameSettings.InviteFriendsInfo.InviteType.invitable_friends:
                UIInviteFriendsPopUp inviteFBFriendsWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIInviteFriendsPopUp>("InviteFriendsPopup");
                if (inviteFBFriendsWindow != null)
                {
                    inviteFBFriendsWindow.OpenWindowInQueue();
                }
                else
                {
                    Debug.LogError("InviteFriendsPopup is absent!");
                }
                break;
        }
    }

    /// <summary>
    /// The fourth AppRequest argument is the exclude list, so friends already in _friends are not
    /// offered. The dialog allows at most 10 recipients.
    /// </summary>
    public static void InviteFriends(Action<IAppRequestResult> callback = null)
    {
        string message = Language.Get("FacebookInviteFriends", "Facebook");
        string title = Language.Get("Invite.Title", "Facebook");
        FB.AppRequest(
            message,
            null,
            null,
            _friends?.Select(x => x.Id).ToList(),
            10,
            null,
            title,
            (inviteResult) =>
            {
                EventHelper.SafeCall(callback, inviteResult);
                Debug.Log(inviteResult.RawResult);
            }
        );
    }


    /// <summary>
    /// Sends to the given ids directly, with no exclusions, up to 100 recipients and an empty title
    /// and data.
    /// </summary>
    public static void InviteFriends(List<string> to, Action<IAppRequestResult> callBack = null)
    {
        string message = Language.Get("FacebookInviteFriends", "Facebook");
        FB.AppRequest(
            message,
            to,
            null,
            null,
            100,
            string.Empty,
            string.Empty,
            (result) =>
            {
                if (callBack != null)
                {
                    callBack(result);
                }
                Debug.Log(result.RawResult);
            }
        );
    }

    /// <summary>
    /// Returns -1 when logged out. The refetch is asynchronous, so the returned count comes from
    /// the previous load.
    /// </summary>
    public static int GetFacebookFriendsCount()
    {
        if (!_isLoggedIn)
            return -1;

        GetFbFriends();
        return _friends.Count;
    }

    /// <summary>
    /// An empty cache triggers a Graph request. A filled cache is delivered synchronously through
    /// InvokeFacebookFriendsReady.
    /// </summary>
    public static void FacebookGetFriendsList()
    {
        if (!_isLoggedIn)
            return;
        
        if (_friends.Count == 0)
        {
            GetFbFriends();
        }
        else
        {
            InvokeFacebookFriendsReady(_friends);
        }
    }

    /// <summary>
    /// Mirrors FacebookGetFriendsList for invitable friends, but does not call
    /// CheckForFriendsRequests.
    /// </summary>
    public static void FacebookGetInvitableFriends()
    {
        if (!_isLoggedIn)
            return;

        if (_invitableFriends.Count == 0)
        {
            GetInvitableFriends();
        }
        else if (OnFacebookInvitableFriendsReady != null)
        {
            OnFacebookInvitableFriendsReady(_invitableFriends);
            OnFacebookInvitableFriendsReady = null;
        }
    }

    private static void GetFbFriends()
    {
        FB.API("/me/friends?fields=id,name,picture.width(128).height(128)", HttpMethod.GET, FriendsListCallback);
    }

    private static void GetInvitableFriends()
    {
        FB.API("/me/invitable_friends?limit=100&fields=id,name,picture.width(128).height(128)", HttpMethod.GET, InvitableFriendsCallback);
    }

    /// <summary>
    /// Calls back with true only when user_friends has the status "granted". In every other case
    /// the callback gets false and login is asked for again.
    /// </summary>
    public static void CheckPermissions(Action<bool> callBack)
    {
        _checkPermissionCallBack = callBack;
        FB.API("/me/permissions", HttpMethod.GET, PermissionsCallBack);
    }

    /// <summary>
    /// Each entry in the "data" array has a permission name and a status. The scan stops at the
    /// first user_friends entry. A Graph error counts as not granted.
    /// </summary>
    private static void PermissionsCallBack(IGraphResult data)
    {
        bool hasFriendsPermission = false;
        if (string.IsNullOrEmpty(data.Error))
        {
            var json = JSONNode.Parse(data.RawResult);
            for (var i = 0; i < json["data"].Count; i++)
            {
                var entry = json["data"][i].AsObject;
                if (String.Compare(entry["permission"], "user_friends", StringComparison.Ordinal)==0)
                {
                    string status = entry["status"];
                    if (String.Compare(status, "granted", StringComparison.Ordinal)==0)
                        hasFriendsPermission = true;
                    break;
                }
            }
            _checkPermissionCallBack(hasFriendsPermission);
        }
        else
        {
            _checkPermissionCallBack(false);
        }
        
        // Runs after the callback, so a caller told false sees a permission login start straight
        // afterwards.
        if (!hasFriendsPermission)
        {
            LoginWithPermissions();
        }
    }

    /// <summary>
    /// Reads the id from the current access token, not from the cached User.
    /// </summary>
    public static string GetUserId()
    {
        string userId = AccessToken.CurrentAccessToken.UserId;
        Debug.Log("fb id:" + userId);
        return userId;
    }

    public static void FBCheckInvitee()
    {
    }

    /// <summary>
    /// Returns the first inviter found, or null until GetFBRequestInfo has finished.
    /// </summary>
    public static string GetFBInviterId()
    {
        if (_fbInvitersIds != null && _fbInvitersIds.Count > 0)
            return _fbInvitersIds[0];
        return null;
    }

    /// <summary>
    /// Fetches the request ids one at a time, with each response starting the next, so only one
    /// request is in flight. For ids [a, b]: fetch a, index becomes 1, fetch b, index becomes 2,
    /// which equals the length, so the list is stored. requestsIds must not be empty because index
    /// 0 is read at once.
    /// </summary>
    public static void GetFBRequestInfo(string[] requestsIds, List<string> friendsIds, int index = 0)
    {
        FB.API(requestsIds[index], HttpMethod.GET,
               res =>
               {
                   Debug.Log(res.RawResult);
                   if (!String.IsNullOrEmpty(res.RawResult))
                   {
                       SimpleJSON.JSONClass node = JSONNode.Parse(res.RawResult) as JSONClass;
                       string message = node["data"];
                       // Only requests whose data text contains "inv" add their sender, and each
                       // sender is added once.
                       if (message != null && message.Contains("inv"))
                       {
                           string senderId = node["from"]["id"];
                           if (!friendsIds.Contains(senderId))
                           {
                               Debug.Log("Add inviter " + senderId);
                               friendsIds.Add(senderId);
                           }
                       }
                   }
                   index++;
                   if (index < requestsIds.Length)
                   {
                       GetFBRequestInfo(requestsIds, friendsIds, index);
                   }
                   else
                   {
                       _fbInvitersIds = friendsIds;
                   }
               });
    }

    private static void CheckForFriendsRequests()
    {
        GameServer.Instance.EnableAutoChecker(20);
    }

    /// <summary>
    /// A new list is assigned before parsing. ParseFriends then replaces it through ref when "data"
    /// is present.
    /// </summary>
    private static void FriendsListCallback(IGraphResult data)
    {
        _friends = new List<FriendInfo>();
        Dictionary<string, object> dict = data.ResultDictionary.ToDictionary(x => x.Key, x => x.Value);
        ParseFriends(dict, ref _friends);
    }

    private static void InvitableFriendsCallback(IGraphResult data)
    {
        _invitableFriends = new List<FriendInfo>();
        Dictionary<string, object> dict = data.ResultDictionary.ToDictionary(x => x.Key, x => x.Value);
        ParseFriends(dict, ref _invitableFriends, true);
    }

    /// <summary>
    /// Each entry must have id, name and picture.data with url and is_silhouette, or the casts and
    /// lookups throw. For invitable lists the callback is read through _invitableFriends, which the
    /// ref assignment has already replaced. Only the friends path continues on to read the summary.
    /// </summary>
    private static void ParseFriends(Dictionary<string, object> dict, ref List<FriendInfo> targetList, bool isInvitable = false)
    {
        if (dict.ContainsKey("data"))
        {
            var friendsList = dict["data"] as List<object>;

            List<FriendInfo> friends = new List<FriendInfo>();

            foreach (var friend in friendsList)
            {
                var values = (Dictionary<string, object>)friend;
                var friendData = new FriendInfo();
                friendData.Id = values["id"].ToString();
                friendData.Name = values["name"].ToString();
                var pictureData = (Dictionary<string, object>)((Dictionary<string, object>)values["picture"])["data"];
                friendData.PictureUrl = pictureData["url"].ToString();
                friendData.PictureIsSilhouette = (bool)pictureData["is_silhouette"];
                friends.Add(friendData);
            }
            targetList = friends;

            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
                return;
            }
            else
                InvokeFacebookFriendsReady(friends);
        }
        else
        {
            if (isInvitable)
            {
                if (OnFacebookInvitableFriendsReady != null)
                {
                    OnFacebookInvitableFriendsReady(_invitableFriends);
                    OnFacebookInvitableFriendsReady = null;
                }
                return;
            }
            else
                InvokeFacebookFriendsReady(null);
        }

        // add FB friend count
        if (dict.ContainsKey("summary"))
        {
            var summaryDict = dict["summary"] as Dictionary<string, object>;
            if (summaryDict.ContainsKey("total_count"))
            {
                totalFriendsCount = Convert.ToInt32(summaryDict["total_count"]);
            }
        }
    }

    /// <summary>
    /// Returns null both when friends are not loaded and when no friend has that id.
    /// </summary>
    public static FriendInfo GetUserDataById(string id)
    {
        if (_friends.Count > 0)
            return _friends.FirstOrDefault(o => o.Id == id);

        return null;
    }

    /// <summary>
    /// Does nothing when logged out. The result reaches FbRequestCallBack through
    /// FacebookGameRequestResult.
    /// </summary>
    public static void FacebookAskLives(List<string> targets)
    {
        if (_isLoggedIn)
        {
            string message = Language.Get("FacebookIncomingRequest", "Facebook");

            FB.AppRequest(message, targets, filters: null, excludeIds: null, maxRecipients: null, data: string.Empty, title: string.Empty, callback: FacebookGameRequestResult);
        }
    }

    public static void FacebookSendLives(List<string> targets)
    {
        if (_isLoggedIn)
        {
            string message = Language.Get("FacebookIncomingGift", "Facebook");

            FB.AppRequest(message, targets, filters: null, excludeIds: null, maxRecipients: null, data: string.Empty, title: string.Empty, callback: FacebookGameRequestResult);
        }
    }

    /// <summary>
    /// Turns on the server auto-checker with 20 on every delivery, even when the list is null,
    /// before the one-shot subscriber is called and cleared.
    /// </summary>
    private static void InvokeFacebookFriendsReady(List<FriendInfo> friends)
    {
        CheckForFriendsRequests();
        if (OnFacebookFriendsReady != null)
        {
            OnFacebookFriendsReady.Invoke(friends);
            OnFacebookFriendsReady = null;
        }
    }

    /// <summary>
    /// Reports true unless the user cancelled the request dialog.
    /// </summary>
    private static void FacebookGameRequestResult(IAppRequestResult res)
    {
        if (FbRequestCallBack != null)
        {
            FbRequestCallBack(!res.Cancelled);
        }
    }

    public static void ClearInternalFbCallBack()
    {
        _internalFbLoginCallBack = null;
    }

    public static void CallFbReminderCb()
    {
        OnCallFbReminder?.Invoke();
    }

    /// <summary>
    /// Runs GetAvatarRoutine through InvokeHelper, so the callback arrives later unless the id is
    /// empty or already cached.
    /// </summary>
    public static void GetAvatar(string userId, int width, int height, Action<Sprite> callback)
    {
        InvokeHelper.Invoke(GetAvatarRoutine(userId, width, height, callback));
    }

    /// <summary>
    /// FacebookAvatars.Avatars caches sprites by user id, and a null value means "not loaded yet".
    /// When several callers ask for the same id, only the first one downloads. The others wait on
    /// OnAvatarLoaded, and every handler removes itself once its id arrives.
    /// </summary>
    public static IEnumerator GetAvatarRoutine(string userId, int width, int height, Action<Sprite> callback)
    {
        if (string.IsNullOrEmpty(userId))
        {
            EventHelper.SafeCall(callback, null);
            yield break;
        }

        if (!FacebookAvatars.Avatars.ContainsKey(userId))
            FacebookAvatars.Avatars[userId] = null;

        if (FacebookAvatars.Avatars[userId] != null)
        {
            EventHelper.SafeCall(callback, FacebookAvatars.Avatars[userId]);
            yield break;
        }

        Action<string, Sprite> avatarCallback = null;
        avatarCallback = (id, sprite) =>
        {
            if (id == userId)
            {
                EventHelper.SafeCall(callback, sprite);
                FacebookAvatars.OnAvatarLoaded -= avatarCallback;
            }
        };
        FacebookAvatars.OnAvatarLoaded += avatarCallback;

        // LoadingAvatars prevents a second download for an id that is already in progress.
        if (!FacebookAvatars.LoadingAvatars.Contains(userId))
        {
            FacebookAvatars.LoadingAvatars.Add(userId);

            UnityWebRequest req = UnityWebRequestTexture.GetTexture(
                string.Format("https://graph.facebook.com/{0}/picture?height={1}&width={2}", userId, height, width));
            yield return req.SendWebRequest();

            // On a network error the cache entry stays null, so a later call tries again. Waiting
            // callers receive null.
            if (req.isNetworkError)
            {
                Debug.LogFormat("Error: {0}", req.error);
                FacebookAvatars.LoadingAvatars.Remove(userId);
                FacebookAvatars.AvatarLoaded(userId, null);
            }
            else
            {
                // HTTP errors, including 404 and 403, are handled like network errors: the loading
                // mark is removed and waiters receive null.
                if (req.isHttpError || req.responseCode == 404 || req.responseCode == 403)
                {
                    Debug.LogFormat("Error: {0}", req.responseCode);
                    FacebookAvatars.LoadingAvatars.Remove(userId);
                    FacebookAvatars.AvatarLoaded(userId, null);
                    yield break;
                }

                var texture = DownloadHandlerTexture.GetContent(req);
                // Wraps the whole texture, with the pivot at its centre, and caches the sprite
                // before notifying the waiters.
                var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));

                FacebookAvatars.Avatars[userId] = sprite;

                FacebookAvatars.LoadingAvatars.Remove(userId);
                FacebookAvatars.AvatarLoaded(userId, sprite);
            }
        }
    }
}
