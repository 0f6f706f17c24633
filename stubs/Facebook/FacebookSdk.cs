// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity): FB, AccessToken, the result
// interfaces and delegates. It signs nobody in: Init completes, a login attempt comes back cancelled,
// calls that need a signed-in user (Graph API, app requests, payments) come back with an error, and
// the share dialog comes back cancelled. Callbacks arrive on the next frame, as the SDK's do. App
// events are accepted and dropped. Facebook's mobile site (m.facebook.com) answers with a blank page,
// so a check of the connection to Facebook passes; the rest of the web stays out of reach.
using System;
using System.Collections.Generic;
using SdkStandIn;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult { }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IPayResult : IResult
    {
        long ErrorCode { get; }
    }

    // One result object serves every kind of call.
    internal class StandInResult : ILoginResult, IGraphResult, IAppRequestResult, IShareResult, IPayResult
    {
        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken => null;
        public string RequestID => null;
        public IEnumerable<string> To => null;
        public string PostId => null;
        public long ErrorCode { get; private set; }

        public static StandInResult CancelledByUser()
        {
            return new StandInResult
            {
                Cancelled = true,
                RawResult = "{\"cancelled\":true}",
                ResultDictionary = new Dictionary<string, object> { { "cancelled", true } }
            };
        }

        public static StandInResult NotLoggedIn()
        {
            const string message = "User is not logged in";
            return new StandInResult
            {
                Error = message,
                ErrorCode = 190,
                RawResult = "{\"error\":{\"message\":\"" + message + "\",\"code\":190}}",
                ResultDictionary = new Dictionary<string, object> { { "error", message } }
            };
        }
    }

    public class AccessToken
    {
        // Nobody is signed in.
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
    }

    public static class Utilities
    {
        public static T GetValueOrDefault<T>(IDictionary<string, object> dictionary, string key, bool logWarning = true)
        {
            object value;
            if (dictionary != null && dictionary.TryGetValue(key, out value) && value is T)
                return (T)value;
            if (logWarning) Debug.LogWarning("Did not find expected value '" + key + "' in dictionary");
            return default(T);
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        // A host reset starts a new run of the app: the SDK is not initialised. Facebook's mobile site
        // answers from the SDK's first use.
        static FB()
        {
            UnityEngine.StandIn.Host.Resetting += () => IsInitialized = false;
            UnityEngine.Networking.HttpBackend.StandInHosts["m.facebook.com"] = "<!DOCTYPE html><html><head><title>Facebook</title></head><body></body></html>";
        }

        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) SdkCallbacks.NextFrame(() => onInitComplete());
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, StandInResult.CancelledByUser());
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Answer(callback, StandInResult.CancelledByUser());
        }

        public static void LogOut() { }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(callback, StandInResult.NotLoggedIn());
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            Answer(callback, StandInResult.NotLoggedIn());
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Answer(callback, StandInResult.NotLoggedIn());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null,
            FacebookDelegate<IShareResult> callback = null)
        {
            // The share dialog needs the Facebook app or a browser; without one it closes unposted.
            Answer(callback, StandInResult.CancelledByUser());
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) { }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        public static void LogPurchase(decimal logPurchase, string currency = null, Dictionary<string, object> parameters = null) { }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                FacebookDelegate<IPayResult> callback = null)
            {
                Answer(callback, StandInResult.NotLoggedIn());
            }
        }

        static void Answer<T>(FacebookDelegate<T> callback, StandInResult result) where T : IResult
        {
            if (callback == null) return;
            SdkCallbacks.NextFrame(() => callback((T)(IResult)result));
        }
    }
}
