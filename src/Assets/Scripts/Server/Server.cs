/*
 * Sends JSON requests to the game backend and hands each reply to a callback as a body string and
 * an error string, with the body left empty whenever the error is non-null. Public request methods
 * build an Authorization header from the current account and start coroutines that POST or GET to
 * the base URL plus "v2/" and a path. Server checks poll "state.check_v2", and every reply re-arms
 * a 20-second timer that Update counts down before the next poll. Entering the game starts a
 * bundle list download and a version check at the same time. The bundle list reply, or a cached
 * copy when the download fails, decides whether the initial bundles load or a lost-connection
 * popup offers a retry.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using System;
using System.Text;
using System.Linq;
using UnityEngine.Events;
using Assets.Scripts.Server;
using Assets.Scripts.Core;
using Assets.Scripts.UI;

namespace Assets.Scripts.Server
{
/// <summary>
/// Singleton kept across scene loads by Init; every network call runs as a coroutine on this
/// object, so requests stop if the object is destroyed.
/// </summary>
public class Server : MonoSingleton<Server>
{
	/// <summary>
	/// Signature for OnCheckServer; in this class the handlers are only ever invoked with null,
	/// when a check reply is empty or its status is not Ok.
	/// </summary>
	public delegate void UpdateServer(JSONArray cls);

	/// <summary>
	/// Serializes the object and forwards it to the string overload, so the same header rules
	/// apply.
	/// </summary>
	public void RequestWithAuth(string path, JSONObject json, System.Action<string, string> callBack = null)
	{
		RequestWithAuth(path, json.ToString(), callBack);
	}

	[Obsolete("DONT USE IT, REMOVE THIS IN NEXT UPDATE, USE GAMESERVER")]
	public void RequestWithAuth(string path, string json, GameServerAccount authAccount, bool useFBAuthIsExists, System.Action<string, string> callBack = null)
	{
		// The header dictionary is a shared field; clearing it keeps headers from the previous
		// request out of this one, and with no account no Authorization header is sent.
		_cashedHeaders.Clear();
		if (authAccount != null)
		{
			_cashedHeaders.Add(AUTHORIZATION_HEADER, authAccount.GetAuthorizationString(useFBAuthIsExists ? GameServerAuthType.Facebook : GameServerAuthType.Session));
		}
		StartCoroutine(Post(path, json, _cashedHeaders, callBack));
	}

	public void RequestWithAuth(string path, string json, System.Action<string, string> callBack = null)
	{
		// The header value is the auth type and the token joined by one space.
		string token = UserAccountController.Instance.GetActualUserToken();
		string accType = UserAccountController.Instance.GetServerAuthType();

		_cashedHeaders.Clear();
		_cashedHeaders.Add(AUTHORIZATION_HEADER, accType + " " + token);
		StartCoroutine(Post(path, json, _cashedHeaders, callBack));
	}

	public event UpdateServer OnCheckServer;

	/// <summary>
	/// Queues a server-side notification by template key; the timeout field is added only for
	/// positive values, so 0 or a negative number sends none.
	/// </summary>
	public void SheduleFbNotification(string key, int timeInSeconds = 0)
	{
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("template", key);
		if (timeInSeconds > 0)
		{
			json.AddField("timeout", timeInSeconds);
		}

		// The debug flag is read once, before sending, so logging follows the setting at call time
		// rather than at reply time.
		bool writeLogs = ResourceManager.GetGeneralSettings().DebugMode;
		RequestWithAuth("notifications.enqueue", json, (resp, error) =>
			{
				if (writeLogs)
					Debug.Log(resp);
			});
	}

	private IEnumerator Post(string path, JSONObject json,
		Dictionary<string, string> headers, System.Action<string, string> callBack = null)
	{
		// A null object becomes an empty string, which the string overload turns into "{}".
		string data = json != null ? json.ToString() : string.Empty;
		yield return StartCoroutine(Post(path, data, headers, callBack));
	}

	private IEnumerator Post(string path, string data, Dictionary<string, string> headers, 
		System.Action<string, string> callBack = null)
	{		
		// For example, path "state.save" gives base URL + "v2/state.save".
		string url = ConstantsNetwork.GetBaseURL() + "v2/" + path;
        byte[] body;

        // An empty or null payload is sent as "{}", so the body is always a JSON object and WWW
        // always issues a POST.
        if (string.IsNullOrEmpty(data))
        {
            body = Encoding.UTF8.GetBytes("{}");
        }
        else
        {
            body = Encoding.UTF8.GetBytes(data);
        }

		// Dictionary.Add throws if the key is already present, so callers must pass a dictionary
		// without Content-Type; RequestWithAuth clears its shared one and Request passes a fresh
		// one.
		headers.Add("Content-Type", "application/json");

		WWW www = new WWW (url, body, headers);

		// Test-only artificial latency: the coroutine waits ServerDelay seconds before waiting on
		// the request, so callbacks arrive later.
		if (ResourceManager.GetGameSettings().IsTest
			&& GameServer.Instance.ServerDelay != 0f)
		{
			yield return new WaitForSeconds(GameServer.Instance.ServerDelay);
		}
		yield return www;

		if(callBack != null)
		{
			string result = string.Empty;
			// On error the result stays empty, so callbacks receive either (body, null) or ("",
			// error).
			if(www.error == null)
			{
				result = Encoding.UTF8.GetString(www.bytes);
			}

			callBack(result, www.error);
		}
	}

	/// <summary>
	/// GET counterpart of Post with no headers and no body; used by Request(path, callBack).
	/// </summary>
	private IEnumerator Get(string path, System.Action<string, string> callBack = null)
	{		
		string url = ConstantsNetwork.GetBaseURL() + "v2/" + path;

		WWW www = new WWW (url);

		if (ResourceManager.GetGameSettings().IsTest
			&& GameServer.Instance.ServerDelay != 0f)
		{
			yield return new WaitForSeconds(GameServer.Instance.ServerDelay);
		}

		yield return www;

		if(callBack != null)
		{
			string result = string.Empty;
			if(www.error == null)
			{
				result = Encoding.UTF8.GetString(www.bytes);
			}
			callBack(result, www.error);
		}
	}

	/// <summary>
	/// Polling state: Update counts the timer down only while the flag is set, and
	/// CHECK_UPDATE_TIME gives the seconds between polls.
	/// </summary>
	bool _receiverIsStarted = false;
	float _receiverTimer = 0;
	const int CHECK_UPDATE_TIME = 20;

	/// <summary>
	/// Reused for every check; FromJsonOverwrite fills it in place, so a field missing from a reply
	/// keeps its value from an earlier reply.
	/// </summary>
	protected CheckResponse _checkRespone = new CheckResponse();

	/// <summary>
	/// Clearing the flag before CheckServer stops Update from starting another poll until that
	/// check's reply sets the flag again.
	/// </summary>
	void Update()
	{
		if(_receiverIsStarted)
		{
			_receiverTimer -= Time.deltaTime;
			if(_receiverTimer <= 0)
			{
				_receiverIsStarted = false;
				CheckServer();
			}
		}
	}

	/// <summary>
	/// Receives the total pending message count computed in CheckServer.
	/// </summary>
	public UnityAction<int> UpdateMessangesCount;

	Dictionary<string, string> _cashedHeaders = new Dictionary<string, string>();

	/// <summary>
	/// Creates the storage controller with local saving off only if none exists yet.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		Debug.Log("Server created");

		DontDestroyOnLoad(this);

		if (!StorageController.HasInstance)
		{
			StorageController.CreateInstance(useLocalSave:false);
		}
	}

	public bool IgnoreServerSave = false;
	public bool Cheat = false;
	public bool DontLoadServerSave = false;

	/// <summary>
	/// Sends the save body unchanged to "state.save" with the account's authorization.
	/// </summary>
	public void PostSave(string body, System.Action<string, string> callback)
	{
        RequestWithAuth("state.save", body, callback);
    }

	/// <summary>
	/// Builds {"action":"payment","data":{productId, localizedPrice, currencyCode, inUsd}} and
	/// posts it in the background.
	/// </summary>
	public void SaveMoney(string id, float money, string code, string usd)
	{
		JSONObject json = new JSONObject();
		json.AddField("action", "payment");

		JSONObject jsonData = new JSONObject();
		jsonData.AddField("productId", id);
		jsonData.AddField("localizedPrice", money);
		jsonData.AddField("currencyCode", code);
		jsonData.AddField("inUsd", usd);

		json.AddField("data", jsonData);
		StartCoroutine(SaveMoneyToServer(json));
	}

	/// <summary>
	/// Posted to "v2/log" with no Authorization or Content-Type headers; the reply is never read.
	/// </summary>
	IEnumerator SaveMoneyToServer(JSONObject json)
	{
		string url = ConstantsNetwork.GetBaseURL() + "v2/log";
		byte[] body = Encoding.UTF8.GetBytes(json.ToString());

		yield return new WWW(url, body);
	}

	public void DelayedCheckServer(float time)
	{
		StartCoroutine(DelayedCheck(time));  
	}

	/// <summary>
	/// Runs a single check after the delay; later checks come from the timer that each reply
	/// re-arms.
	/// </summary>
	IEnumerator DelayedCheck(float time)
	{
		yield return new WaitForSeconds(time);
		CheckServer();
	}

    /// <summary>
    /// Sends an empty payload, which goes out as "{}". The timer is re-armed before the reply is
    /// inspected, so polling continues every 20 seconds even after errors.
    /// </summary>
    public void CheckServer()
    {
        RequestWithAuth("state.check_v2", string.Empty, (resp, error) =>
        {
			_receiverIsStarted = true;
			_receiverTimer = CHECK_UPDATE_TIME;
			
			if (error == null)
			{
				if (string.IsNullOrEmpty(resp))
				{
					if (OnCheckServer != null)
					{
						OnCheckServer(null);
					}
				}
				else
				{
					JsonUtility.FromJsonOverwrite(resp, _checkRespone);
					if (_checkRespone.Status != GameServerResponseStatus.Ok)
					{
						if (OnCheckServer != null)
						{
							OnCheckServer(null);
						}
					}
					else
					{
						// Example: 2 requests and 1 gift give 3; if RequestsManager already holds
						// 4 requests, listeners receive 7. A zero server count invokes nothing, so
						// listeners are not told the count dropped to zero.
						int requestCount = _checkRespone.data.requests;
						int giftCount = _checkRespone.data.gifts;
						int cnt = requestCount + giftCount;

						if (cnt > 0 && UpdateMessangesCount != null)
						{
							cnt += MonoSingleton<RequestsManager>.Instance.requests.Count;

							UpdateMessangesCount.Invoke(cnt);
						}
					}
				}
            }
            else
            {
                Debug.Log("check error:" + error);
			}
        });
    }

	public void PostSave(string data)
	{
	}

	/// <summary>
	/// The bundle download and the version check run in parallel; analytics entry is reported only
	/// when the version check calls back, which a hard update never does.
	/// </summary>
	public void EnterGame()
	{
		GetBundleList();

        CheckVersion(() =>
        {
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                string userId = GameServer.Instance.GetActualId;
                if (!string.IsNullOrEmpty(userId))
                {
                    // Each call adds another OnGameReady handler, which sends the user id together
                    // with the current match-3 level once the game is ready.
                    GameController.OnGameReady += () =>
                    {
                        int levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();

                        MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
                        {
                            x.SetUserID(userId, levelId);
                        });
                    };
                }

                MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
                {
                    x.AccountEntered();
                });

                string version = ResourceManager.GetGeneralSettings().version;
                int isTest = ResourceManager.GetGeneralSettings().serverTestMode ? 1 : 0;

                AnalyticsUtils.DeviceInfo info = new AnalyticsUtils.DeviceInfo(version, GameServer.Instance.GetActualId, isTest);

                MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
                {
                    x.SendDeviceInfo(info);
                });
            }
        });
	}

	/// <summary>
	/// Reports the same analytics entry but skips the version check, and loads the bundle list from
	/// cached files instead of the network.
	/// </summary>
	public void ForceEnterGame()
	{
		if (MonoSingleton<AnalyticsController>.HasInstance)
		{
			string userId = GameServer.Instance.GetActualId;
			if (!string.IsNullOrEmpty(userId))
			{
				GameController.OnGameReady += () =>
				{
					int levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();

					MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
					{
						x.SetUserID(userId, levelId);
					});
				};
			}

			MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
			{
				x.AccountEntered();
			});

			string version = ResourceManager.GetGeneralSettings().version;
			int isTest = ResourceManager.GetGeneralSettings().serverTestMode ? 1 : 0;

			AnalyticsUtils.DeviceInfo info = new AnalyticsUtils.DeviceInfo(version, GameServer.Instance.GetActualId, isTest);

			MonoSingleton<AnalyticsController>.Instance.Call<IEnterHandler>(x =>
			{
				x.SendDeviceInfo(info);
			});
		}

		ForceBundleList();
	}

	const string AUTHORIZATION_HEADER = "Authorization";
	const string APPLICATION_JSON = "application/json";

	/// <summary>
	/// Reads data[platform] as the soft minimum and data[platform + "Least"] as the hard minimum; a
	/// zero build or minimum disables that check. Example: build 120 with a hard minimum of 125
	/// opens the hard update popup and never calls back. Build 122 with hard 0 and soft 125 calls
	/// back when the soft popup closes. Parse errors are logged and fall through to the callback.
	/// </summary>
	public void CheckVersion(System.Action callback)
	{
		this.Request("versions", (resp, error) =>
			{
                if (error == null)
                {
                    try
                    {
						JSONNode json = JSON.Parse(resp);

                        int notRequired = Convert.ToInt32((string)json["data"][ConstantsNetwork.GetPlatformType()]);
                        int required = Convert.ToInt32((string)json["data"][ConstantsNetwork.GetPlatformType() + "Least"]);
                        int build = ResourceManager.GetGeneralSettings().GetBuildNumber();

                        UIUpdatePopup pop = MonoSingleton<UIMainController>.Instance.GetWindow<UIUpdatePopup>("UpdatePopup");
                        if (build > 0 && required > 0 && build < required)
                        {
                            pop.updateType = UIUpdatePopup.UpdateType.HardUpdate;
                            pop.OpenPopup((x) =>
                                {
                                });

                            return;
                        }

                        if (build > 0 && notRequired > 0 && build < notRequired)
                        {
                            pop.updateType = UIUpdatePopup.UpdateType.SoftUpdate;
							pop.OpenPopup(x => callback(), queue : false);

                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.LogError(e);
                    }
                }

                callback();
			});
    }

	public void GetBundleList()
	{
        if (ResourceManager.GetGeneralSettings().DebugMode)
            UnityEngine.Debug.Log("Downloading savefile from server");

        DownloadBundleList();
    }

	public void ForceBundleList()
	{
		OnDownloadBundleList();
	}

	/// <summary>
	/// Sent without authorization; userId is included only when the account id parses as an
	/// integer. Success means only that the reply body is non-empty.
	/// </summary>
	public void GetSpecialOffers(System.Action<bool, string> callback)
    {
		JSONObject json = new JSONObject();

        json.AddField("platform", ConstantsNetwork.GetPlatformType());
        json.AddField("gameversion", ResourceManager.GetGeneralSettings().MajorBundleVersionInt);
        json.AddField("version", MonoSingleton<AssetBundlesLoader>.Instance.GetServerBundleParams("uibundle").version);

        int userId;
        if (int.TryParse(GameServer.Instance.GetActualId, out userId))
        {
            json.AddField("userId", userId);
        }

        Request("offers.list", json, (resp, error) =>
        {
            callback(!string.IsNullOrEmpty(resp), resp);
        });
    }

	/// <summary>
	/// m3 and daily fields are added only when their values are supplied.
	/// </summary>
	public void GetEvents(System.Action<bool, string> callback, int? match3Level = null, int? dailyLogins = null)
    {
		JSONObject json = new JSONObject();

		if (match3Level != null)
		{
        json.AddField("m3", (int)match3Level);
		}

		if (dailyLogins != null)
		{
		    json.AddField("daily", dailyLogins);
		}

        RequestWithAuth("events.list.authorize", json, (resp, error) =>
        {
            callback(!string.IsNullOrEmpty(resp), resp);
        });
    }

	/// <summary>
	/// Unauthenticated POST with a fresh header dictionary.
	/// </summary>
	public void Request(string path, JSONObject json, System.Action<string, string> callBack = null)
	{
		StartCoroutine(Post(path, json, new Dictionary<string, string>(), callBack));
	}

    /// <summary>
    /// Unauthenticated GET.
    /// </summary>
    public void Request(string path, System.Action<string, string> callBack = null)
    {
        StartCoroutine(Get(path, callBack));
    }

	private void DownloadBundleList()
	{
        GeneralSettings gs = ResourceManager.GetGeneralSettings();
        int version = gs.MajorBundleVersionInt;
		// For example, bundle version 3 gives "bundles_v2/" + bundle type + "/3".
		string path = "bundles_v2/" + ConstantsNetwork.GetBundleType() + "/" + version;

        Request(path, (resp, error) =>
        {
            // On a download error, the cached server list is loaded from file. Loading continues
            // if that works; otherwise a first-load popup retries the download.
            if (!string.IsNullOrEmpty(error))
            {
                UnityEngine.Debug.LogException(new Exception("Bundle list download failed " + error));

                AssetBundlesLoader bndLoader = MonoSingleton<AssetBundlesLoader>.Instance;
                bool isSuccessBaseLoaded = bndLoader.StreamingBundlesStorage.LoadFromFile();

                bool isSuccessServerLoaded = bndLoader.ServerBundlesStorage.LoadFromFile();
                if (!isSuccessServerLoaded)
                {
                    ShowLostConnectionPopup(() =>
                        {
                            DownloadBundleList();
                        });
                }
            }
            else
            {
                UnityEngine.Debug.LogWarning("Bundle list downloaded!");
                AssetBundlesLoader bndLoader = MonoSingleton<AssetBundlesLoader>.Instance;
                bool isSuccessBaseLoaded = bndLoader.StreamingBundlesStorage.LoadFromFile();
                // The raw reply is written to file before parsing, so the cached copy used after a
                // later failure is the last downloaded body.
                bndLoader.ServerBundlesStorage.SaveToFile(resp);
                bool isSuccessServerLoaded = bndLoader.ServerBundlesStorage.Deserialize(resp);
                // A reply that fails to parse opens a "something went wrong" popup with a retry
                // and skips loading the initial bundles.
                if (!isSuccessServerLoaded)
                {
                    MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupSomethingWentWrong(x =>
                        {
                            DownloadBundleList();
                        });
                    return;
                }
            }

            MonoSingleton<SceneLoader>.Instance.LoadInitialBundles();
        });
    }

    /// <summary>
    /// Offline path: uses only the files saved by earlier downloads, and falls back to a network
    /// retry through the popup when the server file can't be loaded.
    /// </summary>
    private void OnDownloadBundleList()
    {
        AssetBundlesLoader bndLoader = MonoSingleton<AssetBundlesLoader>.Instance;
        bool isSuccessBaseLoaded = bndLoader.StreamingBundlesStorage.LoadFromFile();
        bool isSuccessServerLoaded = bndLoader.ServerBundlesStorage.LoadFromFile();
        if (!isSuccessServerLoaded)
        {
            ShowLostConnectionPopup(() =>
            {
                DownloadBundleList();
            });
            return;
        }
        MonoSingleton<SceneLoader>.Instance.LoadInitialBundles();
    }

    /// <summary>
    /// Opens the first-load variant of the lost-connection popup and runs the retry action once it
    /// is dismissed.
    /// </summary>
    private void ShowLostConnectionPopup(Action onReconnect)
    {
        MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection").OpenPopupFirstLoad(x =>
        {
            onReconnect();
        });
    }
}
}
