/*
 * Keeps one client for the game backend that logs the device in, tracks the current account and
 * any conflicting account, polls the server on an interval, loads and uploads saves, validates
 * purchases and forwards social-network requests. Each call builds a GameServerPostRequest and
 * sends it through API.Post with an account and an auth type. Replies go to the handlers in the
 * ResponseHandlers region, which update shared state such as _currentAccount, _isOnline, the A/B
 * test lists and the server timer. Session calls depend on a finished login, so CheckServer and
 * UploadSave fall back to Login when the account is not authorized or linked. Save uploads for an
 * account go out one at a time through InProgressSaveRequestBody and DelayedSaveRequestBody, and
 * the conflict resolver takes over when the server reports a mismatch.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BackOfficeSDK;
using Tournaments.Network;
using InGameEvents.Network;
using Assets.Scripts.Core;
using SocialNetwork;

public class GameServer : IServer
{
  /// <summary>
  /// Created lazily by Instance and never reset here.
  /// </summary>
  private static GameServer _instance;
  /// <summary>
  /// Snapshot of the linked-services data; UpdateAccountData and UploadSave compare it with a fresh
  /// UserAccountData to notice a change and log in again.
  /// </summary>
  private UserAccountData _accountData;
  /// <summary>
  /// Account that every session request uses; its id and token are written to local storage
  /// whenever ChangeAccount or a first login replaces it.
  /// </summary>
  private GameServerAccount _currentAccount;
  /// <summary>
  /// Account returned by a login whose token differs from the stored one; it is handed to the
  /// conflict resolver and cleared again by ChangeAccount and LinkService.
  /// </summary>
  private GameServerAccount _conflictAccount;
  ///Online state indicates had been last request to server success or not.
  private bool _isOnline;
  /// <summary>
  /// Drives save and account conflict resolution; its CurrentResolveStatus decides whether
  /// UploadSave may send a save.
  /// </summary>
  private SavesConflictResolver _conflictResolver = new SavesConflictResolver();
  /// <summary>
  /// These three lists are replaced with fresh copies on each successful login, so a caller holding
  /// an older list keeps the previous values.
  /// </summary>
  private List<string> _ABTestGroupIds = new List<string>();
  private List<string> _ABTestEventIds = new List<string>();
  private List<LoginResponse.MaxLevelData> _maxLevelData = new List<LoginResponse.MaxLevelData>();
  /// <summary>
  /// Fed with server timestamps from OnLoadSave and OnCheckServer so GetServerTime can report
  /// server time.
  /// </summary>
  private GameServerTimer _gsTimer = new GameServerTimer();

  /// <summary>
  /// Restores the stored id and token, turning null into an empty string, so a fresh install starts
  /// with an empty token, which OnFirstLogin treats as a brand-new account. The session is null, so
  /// no session request is authorized before a login.
  /// </summary>
  private GameServer()
  {
    var gameId = GlobalStorageController.Instance.LocalStorage.GetGameId() ?? string.Empty;
    var gameToken = GlobalStorageController.Instance.LocalStorage.GetGameToken() ?? string.Empty;
    _accountData = new UserAccountData();
    _currentAccount = new GameServerAccount(gameId, gameToken, null);
    // float.MaxValue means no check is due until one is scheduled.
    NextCheckTime = float.MaxValue;
    TournamentServer = new TournamentGameServer(this);
    EventServer = new EventGameServer(this);
    SocialServer = new SocialGameServer(this);
  }

  /// <summary>
  /// The instance is assigned before StartUpdater runs, so any access to Instance made during that
  /// call returns the same object instead of building a second one.
  /// </summary>
  public static GameServer Instance
  {
    get
    {
      if (_instance == null)
      {
        _instance = new GameServer();
        _instance.StartUpdater();
      }
      return _instance;
    }
  }

  public static bool HasInstance
  {
    get { return _instance != null; }
  }

  public List<string> GetABTestGroupIds() 
  {
    return _ABTestGroupIds;
  }

  public List<string> GetABTestEventIds() 
  {
    return _ABTestEventIds;
  }
  
  public List<LoginResponse.MaxLevelData> GetMaxLevelData() {
    return _maxLevelData;
  }

  public UserAccountData CurrentUserAccountData
  {
    get { return _accountData; }
  }

  public GameServerAccount CurrentServerAcountData
  {
    get { return _currentAccount; }
  }

  public GameServerAPI API  => GameServerAPI.Instance;

  public string GetActualId => _currentAccount.Id;

  /// <summary>
  /// Seconds between automatic checks; 0 turns the checker off.
  /// </summary>
  public int AutoCheckerInterval { get; private set; }
  /// <summary>
  /// Compared with UnityEngine.Time.time; float.MaxValue means no check is pending, which is also
  /// the state while a check request is in flight.
  /// </summary>
  public float NextCheckTime { get; private set; }
  /// <summary>
  /// Passed as the delay argument to every API.Post made by this class.
  /// </summary>
  public float ServerDelay { get; set; }

  public bool IsAutoCheckerEnabled
  {
    get { return AutoCheckerInterval > 0; }
  }

  public bool IsOnline()
  {
    return _isOnline;
  }

  public event Action<LoginResponse> OnLogin;
  public event Action<ValidationResponse> OnValidationResponce;
  public TournamentGameServer TournamentServer { get; protected set; }
  public EventGameServer EventServer { get; protected set; }
  public Teams.Network.TeamsGameServer TeamsGameServer { get; protected set; }
  public SocialGameServer SocialServer { get; protected set; }

  /// <summary>
  /// Does nothing while a login is in flight. When the linked-services data changed, the snapshot
  /// is replaced, the account is unlinked and a new login starts; the callback runs after that
  /// login. When nothing changed, the callback is not invoked.
  /// </summary>
  public void UpdateAccountData(Action callback = null)
  {
    if (_currentAccount.LinkingState == AccountLinkingState.Linking)
      return;

    UserAccountData newData = new UserAccountData();
    if (_accountData.IsChanged(newData))
    {
      _accountData = newData;
      _currentAccount.Unlink();
      Login(() => EventHelper.SafeCall(callback), null);
    }
  }

  /// <summary>
  /// The reply passes through OnLoadSave, which also applies the server debug flags and the server
  /// timestamp before the callback gets it.
  /// </summary>
  public void LoadSave(GameServerAccount account, Action<SaveResponse> callback)
  {
    GameServerPostRequest<string, SaveResponse> request = new GameServerPostRequest<string, SaveResponse>();
    request.path = "state.load";
    request.callback = x => OnLoadSave(x, callback);
    API.Post(ServerDelay, request, account, GameServerAuthType.Session);
  }

  public void UploadSave(SaveUserData data)
  {
    UploadSave(_currentAccount, data);
  }

  public void UploadSavePublic(GameServerAccount account, SaveUserData data)
  {
    UploadSave(account, data);
  }

  /// <summary>
  /// Clears any pending conflict account, then links the named service to the current account.
  /// </summary>
  public void LinkService(GameServerAccount conflictAccount, string reason)
  {
    _conflictAccount = null;
    LinkService(reason);
  }

  /// <summary>
  /// Replaces the current account and persists its id and token so the next start reuses them.
  /// </summary>
  public void ChangeAccount(GameServerAccount newAccount)
  {
    _currentAccount = newAccount;
    GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
    GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
    _conflictAccount = null;
  }

  /// <summary>
  /// When there is no session, a login is tried only once the game has started, and the next check
  /// is still scheduled so polling keeps retrying. For example, with an interval of 20 at Time.time
  /// 100, the next check is due at 120.
  /// </summary>
  public void CheckServer()
  {
    if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
    {
      if (GameController.GameStarted)
        Login(() => { });
      if (IsAutoCheckerEnabled)
        NextCheckTime = UnityEngine.Time.time + AutoCheckerInterval;
      return;
    }

    var r = new GameServerPostRequest<string, CheckResponse>()
    {
      path = "state.check_v2",
      callback = OnCheckServer,
      postData = null
    };

    var json = new JSONObject();
    json.AddField("isMobile", "true");

    r.postData = json.ToString();

    // Parks the timer while the request is in flight so no second check fires; OnCheckServer
    // schedules the next one.
    NextCheckTime = float.MaxValue;
    API.Post(ServerDelay, r, _currentAccount, GameServerAuthType.Session);
  }

  /// <summary>
  /// Sets the interval and checks at once, so the first poll does not wait a full interval.
  /// </summary>
  public void EnableAutoChecker(int interval = 20)
  {
    AutoCheckerInterval = interval;
    CheckServer();
  }

  public void DisableAutoChecker()
  {
    AutoCheckerInterval = 0;
    NextCheckTime = float.MaxValue;
  }

  /// <summary>
  /// Overrides any schedule, but a check that starts later sets the time again.
  /// </summary>
  public void DelayedCheck(float time)
  {
    NextCheckTime = UnityEngine.Time.time + time;
  }

  [Obsolete("REMOVE IT AT NEXT UPDATE")]
  public GameServerAccount GetAccount()
  {
    return _currentAccount;
  }

  /// <summary>
  /// Prefers session auth and falls back to Facebook auth. With neither, it returns without sending
  /// anything and without calling the callback.
  /// </summary>
  public void SendFBRequest(string path, JSONObject json, GameServerResponseDataType respDataType = GameServerResponseDataType.JSONClass, Action<GameServerResponse> callback = null)
  {
    GameServerAuthType authType = GameServerAuthType.Session;
    if (!_currentAccount.IsAuthorized(GameServerAuthType.Session))
    {
      if (_currentAccount.IsAuthorized(GameServerAuthType.Facebook))
        authType = GameServerAuthType.Facebook;
      else
        return;
    }
    var r = new GameServerPostRequest<string, GameServerResponse>()
    {
      path = path,
      callback = (response) => OnSendFBRequest(path, response, callback),
      postData = json.ToString()
    };
    API.Post(ServerDelay, r, _currentAccount, authType);
  }

  /// <summary>
  /// The template key is always sent; timeout is added only for a positive number of seconds.
  /// </summary>
  public void ScheduleFBNotification(string key, int timeInSeconds = 0)
  {
    SendFBRequest("notifications.enqueue", GetFBNotificationPostData(key, timeInSeconds), GameServerResponseDataType.JSONClass);
  }

  /// <summary>
  /// The deposit is serialized with JsonUtility; OnValidatePurchase maps the reply to a
  /// ValidationResult.
  /// </summary>
  public void ValidatePurchase(DepositDTO depositData, Action<ValidationResult> onValidateCallback)
  {
    var r = new GameServerPostRequest<string, ValidationResponse>()
    {
      path = "purchase.verification",
      postData = UnityEngine.JsonUtility.ToJson(depositData),
      callback = (v) => OnValidatePurchase(v, onValidateCallback)
    };
    API.Post(ServerDelay, r, _currentAccount, GameServerAuthType.Session);
  }

  /// <summary>
  /// Sent with no callback, so the reply is not handled.
  /// </summary>
  public void TrackEvent(JSONObject eventData)
  {
    var r = new GameServerPostRequest<string, BaseServerResponse>()
    {
      path = "track",
      postData = eventData.ToString()
    };
    API.Post(ServerDelay, r, _currentAccount, GameServerAuthType.Session);
  }

  public GameServerTimerResult GetServerTime()
  {
    return _gsTimer.GetCurrentServerTS(1800);
  }

  public GameServerTimerResult GetServerTime(int timeSpan)
  {
    return _gsTimer.GetCurrentServerTS(timeSpan);
  }

  /// <summary>
  /// True only for carrier-data or local-network reachability; NotReachable gives false.
  /// </summary>
  public bool CheckReachability()
  {
    switch (UnityEngine.Application.internetReachability)
    {
      case UnityEngine.NetworkReachability.ReachableViaCarrierDataNetwork:
      case UnityEngine.NetworkReachability.ReachableViaLocalAreaNetwork:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// Enabling the auto checker also sends the first check right away.
  /// </summary>
  public void StartUpdater()
  {
    API.GetComponent<GameServerUpdater>().StartUpdater(this);
    EnableAutoChecker(20);
  }

  /// <summary>
  /// Runs only from the Unlinked state. While Linking or Linked, the callback is invoked at once
  /// and no request is sent.
  /// </summary>
  public void Login(Action callback, Action onResponceCallback = null)
  {
    if (_currentAccount.LinkingState != AccountLinkingState.Unlinked)
    {
      EventHelper.SafeCall(callback);
      return;
    }
    // Set before posting so that a second Login call made while this one is pending returns early.
    _currentAccount.StartLinking();
    var r = new GameServerPostRequest<string, LoginResponse>()
    {
      path = "link.login",
      postData = GetLoginPostData(_currentAccount.Token, _accountData),
      callback = x =>
      {
        // Order of the reply: onResponceCallback first, then OnFirstLogin, which may hold back
        // callback until conflict resolution ends, then the OnLogin event.
        EventHelper.SafeCall(onResponceCallback);
        OnFirstLogin(x, callback);
        EventHelper.SafeCall(OnLogin, x);
      }
    };
    // Sent with a null account, since no session exists yet.
    API.Post(ServerDelay, r, null, GameServerAuthType.Session);
  }

  /// <summary>
  /// An unknown service name or an empty token gives null post data, and the account is then
  /// unlinked instead. The request uses Bearer auth, and a successful reply leads to uploading the
  /// local saves.
  /// </summary>
  private void LinkService(string reason)
  {
    var postData = GetLinkServicePostData(_accountData, reason);
    if (postData == null)
    {
      _currentAccount.Unlink();
      return;
    }

    var r = new GameServerPostRequest<string, BaseServerResponse>()
    {
      path = "link.service",
      postData = postData,
      callback = x => OnLinkService(x, _currentAccount)
    };
    API.Post(ServerDelay, r, _currentAccount, GameServerAuthType.Bearer);
  }

  /// <summary>
  /// Each guard drops this save and returns: an unlinked account triggers a login, changed account
  /// data triggers unlink and login, and an unsynchronized account or a resolver in ResolvingSaves
  /// restarts start-up conflict resolution. In ResolvingSavesOnMismatch the mismatch resolution
  /// runs and the upload still goes ahead.
  /// </summary>
  private void UploadSave(GameServerAccount account, SaveUserData data)
  {
    if (account.LinkingState != AccountLinkingState.Linked)
    {
      Login(() => { });
      return;
    }

    UserAccountData newData = new UserAccountData();
    if (_accountData.IsChanged(newData))
    {
      _accountData = newData;
      _currentAccount.Unlink();
      Login(() => { });
      return;
    }

    if (!_currentAccount.IsSynchronized())
    {
      _conflictResolver.ResolveSaveConflictOnStart(account, x => { });
      return;
    }

    if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSaves)
    {
      _conflictResolver.ResolveSaveConflictOnStart(account, x => { });
      return;
    }

    if (_conflictResolver.CurrentResolveStatus == ResolveStatus.ResolvingSavesOnMismatch)
    {
      _conflictResolver.ResolveSaveConflictOnMismatch(account, x => { });
    }

    // A null body means an upload is already in flight; this save was stored as
    // DelayedSaveRequestBody and OnUploadSave sends it after the current upload finishes.
    var requestBody = GetUploadSavePostData(account, data);
    if (requestBody != null)
      UploadSave(account);
  }

  /// <summary>
  /// Sends account.InProgressSaveRequestBody, so GetUploadSavePostData or OnUploadSave must set
  /// that field first.
  /// </summary>
  private void UploadSave(GameServerAccount account)
  {
    var request = new GameServerPostRequest<SaveRequest, SaveResponse>()
    {
      path = "state.save",
      postData = account.InProgressSaveRequestBody,
      callback = x => OnUploadSave(x, account)
    };
    API.Post(ServerDelay, request, account, GameServerAuthType.Session);
  }

  private void UpdateServerTS(long ts)
  {
    _gsTimer.UpdateServerTS(ts);
  }

  #region ResponseHandlers
  /// <summary>
  /// On a failed status the account is unlinked and the callback runs.
  /// </summary>
  private void OnFirstLogin(LoginResponse response, Action callback)
  {
    if (response.Status != GameServerResponseStatus.Ok)
    {
      var data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
      if (data == null)
        data = GlobalStorageController.Instance.LocalStorage.GetNewLocalSaves();
      _currentAccount.Unlink();
      EventHelper.SafeCall(callback);
      return;
    }
    
    // Set as soon as the status is Ok, even if a later branch unlinks because of a missing token
    // or session.
    _isOnline = true;
 
    LoginResponse.LoginData loginData = response.data;
    if (string.IsNullOrEmpty(loginData.token) || string.IsNullOrEmpty(loginData.session))
    {
      var saveData = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
      _currentAccount.Unlink();
      EventHelper.SafeCall(callback);
      return;
    }

    _ABTestGroupIds = new List<string>(loginData.ab);
    _ABTestEventIds = new List<string>(loginData.abEvents);
    _maxLevelData = new List<LoginResponse.MaxLevelData>(loginData.maxLevels);
    // No stored token means a first install: the server account is adopted, persisted and then
    // checked for save conflicts.
    if (string.IsNullOrEmpty(_currentAccount.Token))
    {
      _currentAccount = new GameServerAccount(loginData.id, loginData.token, loginData.session);
      GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
      GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
      _conflictResolver.ResolveSaveConflictOnStart(_currentAccount, x =>
      {
        EventHelper.SafeCall(callback);
      });
      return;
    }

    // The same token means the same account: the new session is applied, and the callback runs at
    // once only if the saves are already synchronized.
    if (_currentAccount.Token.Equals(loginData.token))
    {
      _currentAccount.SetLinked(loginData.session);
      if (_currentAccount.IsSynchronized())
      {
        EventHelper.SafeCall(callback);
        return;
      }
      GlobalStorageController.Instance.LocalStorage.SaveGameId(_currentAccount.Id);
      GlobalStorageController.Instance.LocalStorage.SaveGameToken(_currentAccount.Token);
      _conflictResolver.ResolveSaveConflictOnStart(_currentAccount, x =>
      {
        EventHelper.SafeCall(callback);
      });
      return;
    }

    // A different token means another account exists for these credentials; the resolver receives
    // both accounts and the server reason and chooses between them.
    _currentAccount.Unlink();
    _conflictAccount = new GameServerAccount(loginData.id, loginData.token, loginData.session);
    _conflictResolver.ResolveAccountConflictOnStart(_currentAccount, _conflictAccount, loginData.reason, x =>
    {
      EventHelper.SafeCall(callback);
    });
  }

  private void OnLinkService(BaseServerResponse response, GameServerAccount acc)
  {
    if (response.Status == GameServerResponseStatus.Ok)
    {
      var data = GlobalStorageController.Instance.LocalStorage.GetLocalSaves();
      UploadSave(_currentAccount, data);
    }
  }

  /// <summary>
  /// The debug and qa flags are applied only when data is present. A non-empty ts is parsed as the
  /// server timestamp; otherwise local time is used.
  /// </summary>
  private void OnLoadSave(SaveResponse response, Action<SaveResponse> callback)
  {
    try
    {
      if (response != null && response.data != null)
      {
        ResourceManager.GetGeneralSettings().SetServerDebugMode(response.data.debug);       // set debug mode by server settings
        ResourceManager.GetGeneralSettings().serverTestMode = response.data.qa;     // set PA settings by server settings
      }

      if (!string.IsNullOrEmpty(response.data.ts))
        UpdateServerTS(Int64.Parse(response.data.ts));
      else
        UpdateServerTS(DateTimeUtils.GetCurrentTime());

      EventHelper.SafeCall(callback, response);
    }
    catch (Exception e)
    {
      UnityEngine.Debug.LogException(new Exception($"OnLoadSave {(response != null ? response.RawStatus : "null")}", e));
      EventHelper.SafeCall(callback, new SaveResponse());
    }
  }

  /// <summary>
  /// The in-flight body is cleared first so the next upload can start. On Ok the new save date is
  /// stored and any delayed body is promoted, with previous set to that date; a date of "12345"
  /// gives previous 12345.
  /// </summary>
  private void OnUploadSave(SaveResponse response, GameServerAccount account)
  {
    try
    {
      account.InProgressSaveRequestBody = null;
      if (response.Status == GameServerResponseStatus.Ok)
      {
        var newSaveDate = response.data.date;
        account.SaveDate = newSaveDate;
        GlobalStorageController.Instance.LocalStorage.SetLastSaveDate(newSaveDate);

        if (account.DelayedSaveRequestBody != null)
        {
          account.InProgressSaveRequestBody = account.DelayedSaveRequestBody;
          account.DelayedSaveRequestBody = null;
          account.InProgressSaveRequestBody.previous = ParseLongFixed(account.SaveDate);
          UploadSave(account);
        }

      }
      else if (response.Status == GameServerResponseStatus.GameError && response.code == 100)
      {
        account.DelayedSaveRequestBody = null;
        _conflictResolver.ResolveSaveConflictOnMismatch(account, x => { });
      }
    }
    catch (Exception e)
    {
      UnityEngine.Debug.LogException(new Exception($"OnUploadSave Error {(response != null ? response.Status.ToString() : "null")}", e));
    }
  }

  /// <summary>
  /// Reschedules before reading the status, so polling continues after failures too. On success the
  /// message count is the sum of requests and gifts (2 requests and 3 gifts give 5), and server
  /// time is updated.
  /// </summary>
  private void OnCheckServer(CheckResponse response)
  {
    if (IsAutoCheckerEnabled)
      NextCheckTime = UnityEngine.Time.time + AutoCheckerInterval;

    _isOnline = response.Status == GameServerResponseStatus.Ok;

    if (response.Status == GameServerResponseStatus.Ok)
    {
      CheckResponse.CheckData data = response.data;
      ValidateNextIAP();
      var messagesCount = data.requests + data.gifts;
      if (RequestsManager.HasInstance)
        MessagesManager.Instance.UpdateMessagesCount(messagesCount);
      UpdateServerTS(data.ts);
    }
  }

  private void OnSendFBRequest(string path, GameServerResponse response, Action<GameServerResponse> callback)
  {
    DebugResponse("ON_FB_RESPONSE_" + path, response);
    EventHelper.SafeCall(callback, response);
  }

  /// <summary>
  /// The OnValidationResponce event fires before the mapping. Ok with data gives Success, or
  /// FailedTestModeCheck when data.test is set; Ok without data gives Failed; GameError code 4
  /// gives Failed; anything else gives Error.
  /// </summary>
  private void OnValidatePurchase(ValidationResponse response, Action<ValidationResult> callback)
  {
    EventHelper.SafeCall(OnValidationResponce, response);
    if (response.Status == GameServerResponseStatus.Ok)
    {
      if (response.data != null)
      {
        UnityEngine.Debug.Log("Received transaction id = " + response.data.id + " " + response.data.test);
        EventHelper.SafeCall(callback, response.data.test ? ValidationResult.FailedTestModeCheck : ValidationResult.Success);
      }
      else
      {
        EventHelper.SafeCall(callback, ValidationResult.Failed);
      }
    }
    else if (response.Status == GameServerResponseStatus.GameError && response.code == 4)
    {
      EventHelper.SafeCall(callback, ValidationResult.Failed);
    }
    else
    {
      EventHelper.SafeCall(callback, ValidationResult.Error);
    }
  }
  #endregion

  /// <summary>
  /// Logs only in debug mode; statuses other than the three listed are not logged.
  /// </summary>
  private void DebugResponse(string name, GameServerResponse response)
  {
    if (!ResourceManager.GetGeneralSettings().DebugMode)
      return;

    switch (response.Status)
    {
      case GameServerResponseStatus.ServerError:
        UnityEngine.Debug.LogErrorFormat("{0} SERVER ERROR", name);
        break;
      case GameServerResponseStatus.GameError:
        UnityEngine.Debug.LogErrorFormat("{0} GAME ERROR {1}", name, response.gameErrorMessage);
        break;
      case GameServerResponseStatus.Ok:
        UnityEngine.Debug.LogWarningFormat("{0} OK {1}", name, response.data == null ? string.Empty : response.data);
        break;
    }
  }

  /// <summary>
  /// TryParse leaves 0 for a null or non-numeric string, so "abc" becomes 0.
  /// </summary>
  private long ParseLongFixed(string s)
  {
    long.TryParse(s, out var value);
    return value;
  }

  /// <summary>
  /// fbid and token are added only when non-empty. The dorbero fields are added only when that
  /// account exists, with isDorberoGuest the inverse of isRegistered. Profile fields are added only
  /// when a Facebook user is present, and params carries the advertising id after "AID=".
  /// </summary>
  private string GetLoginPostData(string gameToken, UserAccountData uaData)
  {
    JSONObject json = new JSONObject();
    UnityEngine.Debug.Log(uaData.FBUserId);
	uaData.UpdateServicesData();

    if (!string.IsNullOrEmpty(uaData.FBUserId))
      json.AddFieldEscaped("fbid", uaData.FBUserId);
    if (!string.IsNullOrEmpty(gameToken))
      json.AddFieldEscaped("token", gameToken);
    json.AddFieldEscaped("device", AppUtils.GetDeviceId());
    var dorbero = uaData.DorberoAccount;
    if (dorbero != null)
    {
      json.AddFieldEscaped("dorbero", dorbero.token);
      json.AddField("isDorberoGuest", !dorbero.isRegistered);
    }
    json.AddFieldEscaped("platform", "android");
    json.AddFieldEscaped("version", AppUtils.GetMobileOSVersion());
    json.AddFieldEscaped("name", AppUtils.GetDeviceModel());
    json.AddFieldEscaped("daid", AppUtils.GetAdvertisingId());
    json.AddFieldEscaped("locale", Language.CurrentLanguage().ToString().ToLower());
    string awId = AppUtils.GetAdvertisingId();
    json.AddFieldEscaped("params", "AID=" + awId);
    json.AddFieldEscaped("referrer", AppUtils.GetInstallReferrer());
    json.AddFieldEscaped("gv", UnityEngine.Application.version);
    json.AddField("time", DateTimeUtils.GetCurrentTimeInMs());
    json.AddField("resolution", AppUtils.GetScreenResolutionString());
    json.AddField("build_version", ResourceManager.GetGeneralSettings().GetBuildNumber());

    string inviterId = FacebookActions.GetFBInviterId();
    json.AddFieldIfNotNullAndNotEmpty("inviter", inviterId);
 
    if(FacebookActions.User != null)
    {
      json.AddField("age", FacebookActions.User.Age);
      json.AddField("gender", FacebookActions.User.Gender);
      json.AddField("full_name", FacebookActions.User.FullName);
      json.AddField("email", FacebookActions.User.Email);
    }

    return json.ToString();
  }
  
  /// <summary>
  /// Maps a service name to the token it links with; an unknown name or an empty token gives null,
  /// which LinkService treats as a reason to unlink.
  /// </summary>
  private string GetLinkServicePostData(UserAccountData uaData, string service)
  {
    var token = string.Empty;
    switch (service)
    {
      case "facebook":
        token = uaData.FBToken;
        break;
      case "gplay":
        token = uaData.GooglePlayId;
        break;
      case "gamecenter":
        token = uaData.GameCenterId;
        break;
      case "dorbero":
        if (uaData.DorberoAccount != null)
          token = uaData.DorberoAccount.token;
        break;
    }
    if (string.IsNullOrEmpty(token)) return null;

    JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
    json.AddField("service", service);
    json.AddField("token", token);
    return json.ToString();
  }

  /// <summary>
  /// previous carries the last known save date so the server can detect a mismatch. While an upload
  /// is in flight the body becomes the delayed one and replaces any earlier delayed body, so only
  /// the newest save waits.
  /// </summary>
  private SaveRequest GetUploadSavePostData(GameServerAccount account, SaveUserData data)
  {
    var requestBody = new SaveRequest();
    requestBody.state = data;
    string language = Language.CurrentLanguage().ToString().ToLower();
    requestBody.lang = language;
    requestBody.previous = ParseLongFixed(account.SaveDate);

    if (account.InProgressSaveRequestBody != null)
    {
      account.DelayedSaveRequestBody = requestBody;
      return null;
    }

    account.InProgressSaveRequestBody = requestBody;
    return requestBody;
  }

  private JSONObject GetFBNotificationPostData(string key, int timeInSeconds = 0)
  {
    JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
    json.AddField("template", key);
    if (timeInSeconds > 0)
      json.AddField("timeout", timeInSeconds);
    return json;
  }

  #region Facebook Payments
  /// <summary>
  /// Does nothing when no IapController exists.
  /// </summary>
  private void ConsumeFBPayments()
  {
    if (!IapController.HasInstance) return;

    var paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
    paymentSystem.OnPaymentsConsumedOnServer();
  }

  /// <summary>
  /// Returns the ids of payments consumed on the client, or null when there are none, when there is
  /// no controller, or when the payment system is not FBPaymentSystem.
  /// </summary>
  private List<string> GetFBPaymentIds()
  {
    if (!IapController.HasInstance) return null;

    var paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
    if (paymentSystem != null)
    {
      List<string> consumedOnClientPayments = new List<string>();
      int fbPaymenCount = 0;
      foreach (string paymentId in paymentSystem.GetConsumedOnClientPaymentIds())
      {
        consumedOnClientPayments.Add(paymentId);
        fbPaymenCount++;
      }
      if (fbPaymenCount > 0)
      {
        return consumedOnClientPayments;
      }
    }
    return null;
  }

  private void OnNewFBPaymentsReceived(CheckResponse.PaymentsData[] paymentsData)
  {
    if (!IapController.HasInstance) return;

    var paymentSystem = IapController.Instance.PaymentSystem as FBPaymentSystem;
    paymentSystem.CheckPaymentsOnServer(paymentsData);
  }

  /// <summary>
  /// Called after each successful server check, so the store payment system validates its next
  /// purchase on every poll.
  /// </summary>
  private void ValidateNextIAP()
  {
    if (!IapController.HasInstance) return;

    MobileStorePaymentSystem paymentSystem = IapController.Instance.PaymentSystem as MobileStorePaymentSystem;
    paymentSystem.ValidateNext();
  }
  #endregion

  /// <summary>
  /// Waits until storage is ready, then aligns the stored A/B event id with the first id from
  /// login. With nothing stored, the first id is set and reported; a different stored id is ended
  /// and replaced; with an empty list the stored id is ended and cleared. For example, stored "a"
  /// and list ["b"] give EndAbGroup a, then SetAbGroup b.
  /// </summary>
  private IEnumerator CheckAbEventsAnalytic()
  {
    yield return Match3Engine.Utils.WaitFor(() => StorageController.Instance.isReady, .1f);

    if (StorageController.Instance.data.abEventData == null)
      StorageController.Instance.data.abEventData = new ABTestEventData();

    ABTestEventData abEventData = StorageController.Instance.data.abEventData;

    if (string.IsNullOrEmpty(abEventData.id) && _ABTestEventIds.Count > 0)
    {
      abEventData.id = _ABTestEventIds[0];
      AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.SetAbGroup(new DTOABGroup(abEventData.id)));
    }
    else if (!string.IsNullOrEmpty(abEventData.id) && _ABTestEventIds.Count > 0)
    {
      if (abEventData.id != _ABTestEventIds[0])
      {
        AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.EndAbGroup(new DTOABGroup(abEventData.id)));
        abEventData.id = _ABTestEventIds[0];
        AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.SetAbGroup(new DTOABGroup(abEventData.id)));
      }
    }
    else if (!string.IsNullOrEmpty(abEventData.id) && _ABTestEventIds.Count == 0)
    {
      AnalyticsController.Instance.Call<IAbEventTestHandler>(x => x.EndAbGroup(new DTOABGroup(abEventData.id)));
      abEventData.id = string.Empty;
    }
  }

  /// <summary>
  /// Sends with session auth only when a session exists; otherwise the callback gets a new empty
  /// TResp immediately, so callers still receive a reply.
  /// </summary>
  public void Post<TReq, TResp>(GameServerPostRequest<TReq, TResp> request)
    where TResp : BaseServerResponse, new()
  {
    if (!string.IsNullOrEmpty(CurrentServerAcountData.Session))
      API.Post(ServerDelay, request, CurrentServerAcountData, GameServerAuthType.Session);
    else
      EventHelper.SafeCall(request.callback, new TResp());
  }
}
