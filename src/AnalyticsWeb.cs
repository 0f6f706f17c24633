/*
 * Sends analytics events as UTF-8 JSON bodies to a backend through one persistent GameObject
 * created by Init. Login posts a CreateAccount request and, on success, stores the user id and
 * access token. Until a token is stored, IsLogin is false and TrackEvent writes each event to
 * PlayerPrefs instead of sending it. Once the token arrives, CheckEventsInCache replays the stored
 * events through Request, which appends the token and user id to every body except
 * CreateAccount's. Init sets the static ids that Login and Request read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using UnityEngine;

public class AnalyticsWeb : MonoBehaviour
{
    private long _sessionId = -1;
    private int _userId = -1;
    private const string URL = "";
    private string _internalToken;

    private static AnalyticsEnums.SNTypeEnum _snType;
    private static AnalyticsEnums.ClientType _clientType;
    private static int _clientVersion;
    private static int _gameId = 0;

    private const string EVENTS_CACHE_KEY = "AnalyticsCache";
    private const string LAST_EVENT_IN_CACHE_KEY = "EventsInCache";

    private static AnalyticsWeb _instance;

    public bool IsLogin
    {
        get
        {
            if (string.IsNullOrEmpty(_internalToken))
            {
                return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A second call returns the existing instance and ignores its arguments, so the first caller's
    /// ids stay in the static fields.
    /// </summary>
    public static AnalyticsWeb Init(AnalyticsEnums.SNTypeEnum snType, AnalyticsEnums.ClientType clientType, int clientVersion, int gameId)
    {
        if (_instance != null)
        {
            return _instance;
        }
        _gameId = gameId;
        _clientVersion = clientVersion;
        _snType = snType;
        _clientType = clientType;
        GameObject gameObject = new GameObject("WebAnalitics");
        AnalyticsWeb webAnalitics = gameObject.AddComponent<AnalyticsWeb>();
        DontDestroyOnLoad(gameObject);
        _instance = webAnalitics;
        return webAnalitics;
    }

    public void Login(string userUid, Action<bool> callBack = null)
    {
        var body = new JSONObject();
        body.AddField("snType", (int) _snType);
        body.AddField("clientType", (int) _clientType);
        body.AddField("langCode", Application.systemLanguage.ToString());
        body.AddField("clientVersion", "1.0");
        body.AddField("snUserId", userUid);

        StartCoroutine(Request("CreateAccount", body, (resp, error) =>
        {
            // On a network error resp is empty and the login is reported as failed.
            JSONNode jsonNode = JSON.Parse(resp);
            if (jsonNode == null)
            {
                if (callBack != null)
                {
                    callBack.Invoke(false);
                }
                return;
            }
            JSONClass jsonObject = jsonNode.AsObject;
            bool status = jsonObject["success"].AsBool;
            // The callback runs before the token is stored, so IsLogin is still false inside a
            // callback that receives true.
            if (callBack != null)
            {
                callBack.Invoke(status);
            }

            if (status == false)
            {
                return;
            }

            JSONClass tokenJsonClass = jsonObject["response"]["token"].AsObject;
            _userId = tokenJsonClass["user_id"].AsInt;
            _internalToken = (string) tokenJsonClass["access_token"];
            // Runs only after a successful login, so the replayed events get the new token from
            // Request.
            CheckEventsInCache();
        }));
    }

    public void TrackEvent(string eventName)
    {
        TrackEvent(eventName, new Dictionary<string, object>());
    }

    public void TrackEvent(string eventName, Dictionary<string, object> eventParams)
    {
        if (!IsLogin)
        {
            CacheEventToLocalStorage(eventName, eventParams);
            return;
        }
        var jsonObject = new JSONObject();
        foreach (var param in eventParams)
        {
            object val = param.Value;
            jsonObject.AddField(param.Key, val);
        }

        // A null callback means the response and any error are ignored.
        StartCoroutine(Request(eventName, jsonObject, null));
    }


    private IEnumerator Request(string path, JSONObject json, Action<string, string> callBack = null)
    {
        // Every path except CreateAccount gets access_token and userId added to the body it was
        // given.
        if (path != "CreateAccount")
        {
            json.AddField("access_token", _internalToken);
            json.AddField("userId", _userId);
        }
        string url = "" + path;
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("game_id", _gameId.ToString());
        // game_id is the only query parameter, taken from the static id set by Init.
        AddParametrsToUrl(parameters, ref url);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");
        var bytes = Encoding.UTF8.GetBytes(json.ToString());
        var www = new WWW(url, bytes, headers);

        yield return www;

        if (callBack != null)
        {
            string resp = string.Empty;
            // On an error resp stays empty, and the error text is passed alongside it.
            if (www.error == null)
            {
                resp = Encoding.UTF8.GetString(www.bytes);
            }
            
            callBack.Invoke(resp, www.error);
        }
    }

    /// <summary>
    /// Stores the event as an object with "event" and a "data" array of name/value pairs.
    /// CheckEventsInCache reads back exactly this shape.
    /// </summary>
    private void CacheEventToLocalStorage(string eventName, Dictionary<string, object> eventParams)
    {
        var jsonObject = new JSONObject();
        jsonObject.AddField("event", eventName);
        var dataObject = new JSONObject(JSONObject.Type.ARRAY);
        foreach (var eventParam in eventParams)
        {
            var data = new JSONObject();
            data.AddField("name", eventParam.Key);
            data.AddField("value", eventParam.Value);
            dataObject.Add(data);
        }
        jsonObject.AddField("data", dataObject);
        {
            // The counter holds the next free index and reads 0 when unset. With a counter of 2,
            // this event goes under AnalyticsCache2 and the counter becomes 3.
            int lastEvent = PlayerPrefs.GetInt(LAST_EVENT_IN_CACHE_KEY);
            PlayerPrefs.SetString(EVENTS_CACHE_KEY + lastEvent, jsonObject.ToString());
            PlayerPrefs.SetInt(LAST_EVENT_IN_CACHE_KEY, lastEvent + 1);
        }
    }

    private void CheckEventsInCache()
    {
        int lastEvent = PlayerPrefs.GetInt(LAST_EVENT_IN_CACHE_KEY);
        if (lastEvent == 0)
        {
            return;
        }
        // Each event is rebuilt as a flat object from its name/value pairs before it is sent.
        for (int i = 0; i < lastEvent; i++)
        {
            string cahce = PlayerPrefs.GetString(EVENTS_CACHE_KEY + i);
            JSONNode jsonNode = JSON.Parse(cahce);
            JSONClass jsonObject = jsonNode.AsObject;
            string eventName = (string) jsonObject["event"];
            JSONObject eventData = new JSONObject();
            for (int j = 0; j < jsonObject["data"].Count; j++)
            {
                string fieldName = (string)jsonObject["data"][j]["name"];
                object value = jsonObject["data"][j]["value"];
                eventData.AddField(fieldName, value);
            }

            StartCoroutine(Request(eventName, eventData, null));
            // The key is deleted as soon as the request starts, whatever its outcome.
            PlayerPrefs.DeleteKey(EVENTS_CACHE_KEY + i);
        }
        PlayerPrefs.SetInt(LAST_EVENT_IN_CACHE_KEY, 0);

    }

    /// <summary>
    /// Joins the pairs with "&amp;" after a "?". An "&amp;" is added only before a pair that is not
    /// the last. For example, "Login" with {game_id: 7} becomes "Login?game_id=7". An empty
    /// dictionary leaves only the trailing "?".
    /// </summary>
    private static void AddParametrsToUrl(Dictionary<string, string> parameters, ref string url)
    {
        int maxIndex = parameters.Count;
        url = url + "?";
        int nowIndex = 0;
        foreach (var parameter in parameters)
        {
            url = url + parameter.Key + "=" + parameter.Value;
            if (nowIndex < maxIndex - 1)
            {
                url = url + "&";
            }
            nowIndex++;
        }
    }
}
