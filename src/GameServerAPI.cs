/*
 * Sends typed POST requests described by GameServerPostRequest, which bundles a path, a body
 * object whose ToString yields JSON, and a callback taking the parsed response type. PostCoroutine
 * builds the URL under "v2/" and waits out a delay in test builds. It signs non-null bodies with
 * an HMAC header and attaches credentials when given. On a network or HTTP failure the callback
 * gets a fresh response holding the error text; otherwise it gets the reply parsed with
 * JsonUtility.
 */
using System;
using System.Text;
using System.Collections;
using UnityEngine;
using EncryptStringSample;
using UnityEngine.Networking;

[Serializable]
public class GameServerPostRequest<T1, T2> where T2 : BaseServerResponse, new()
{
    public string path;
    public Action<T2> callback;
    public T1 postData;
}

public class GameServerAPI : MonoSingleton<GameServerAPI>
{
    private const string AUTHORIZATION_HEADER = "Authorization";
    private const string X_SIGNATURE_HEADER = "X-Signature";
    private const string CONTENT_TYPE_HEADER = "Content-Type";
    private const string APPLICATION_JSON = "application/json";
    private const string BODY_POST = "POST";

    public void Post<TReq, TResp>(float serverDelay, GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials = null,
        GameServerAuthType authType = GameServerAuthType.Session)
        where TResp : BaseServerResponse, new()
    {
        StartCoroutine(PostCoroutine(serverDelay, gsRequest, credentials, authType));
    }

    private IEnumerator PostCoroutine<TReq, TResp>(float serverDelay, GameServerPostRequest<TReq, TResp> gsRequest, IGameServerCredentials credentials,
        GameServerAuthType authType = GameServerAuthType.Session)  where TResp : BaseServerResponse, new()
    {
        string url = ConstantsNetwork.GetBaseURL() + "v2/" + gsRequest.path;
        // postData's ToString must produce JSON; JSONUtilityData subclasses do this through
        // JsonUtility.ToJson. A null body is sent as "{}" and gets no signature header.
        string bodyStr = (gsRequest.postData == null) ? "{}" : gsRequest.postData.ToString();
        if (ResourceManager.GetGeneralSettings().DebugMode)
        {
            Debug.Log($"url: {url}; body: {bodyStr}");
        }

        byte[] body = Encoding.UTF8.GetBytes(bodyStr);
        if (ResourceManager.GetGameSettings().IsTest &&
            serverDelay != 0)
        {
            yield return new WaitForSeconds(serverDelay);
        }

        // The raw upload handler replaces the string form body set by Post, so the UTF-8 JSON
        // bytes are sent. The using block disposes the request after the callback.
        using (var www = UnityWebRequest.Post(url, BODY_POST))
        {
            www.uploadHandler = new UploadHandlerRaw(body);
            // UnityWebRequest counts the timeout in seconds.
            www.timeout = 600;

            if (credentials != null)
            {
                www.SetRequestHeader(AUTHORIZATION_HEADER, credentials.GetAuthorizationString(authType));
            }

            if (gsRequest.postData != null)
            {
                // The HMAC covers exactly the bytes being uploaded, so any change to the body
                // after this point would invalidate it.
                www.SetRequestHeader(X_SIGNATURE_HEADER, StringCipher.ComputeHmac(body, ConstantsNetwork.GetServerKeyBytes()));
            }

            www.SetRequestHeader(CONTENT_TYPE_HEADER, APPLICATION_JSON);

            yield return www.SendWebRequest();

            // Builds an empty TResp with its status set to the error text, so Status reads
            // GameError unless that text is exactly "WWWerror".
            if (www.isNetworkError || www.isHttpError)
            {
                TResp resp = new TResp();
                resp.SetStatus(www.error);
                EventHelper.SafeCall<TResp>(gsRequest.callback, resp);
                yield break;
            }

            // With no callback the reply is neither logged nor parsed.
            if (gsRequest.callback != null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.LogFormat("{0} {1} {2}", gsRequest.path, bodyStr, Encoding.UTF8.GetString(www.downloadHandler.data));
                }

                TResp data = UnityEngine.JsonUtility.FromJson<TResp>(Encoding.UTF8.GetString(www.downloadHandler.data));
                gsRequest.callback(data);
            }
        }
    }
}
