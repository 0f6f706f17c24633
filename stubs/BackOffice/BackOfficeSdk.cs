// Stand-in for the BackOffice / DorberoId account SDK (namespace BackOfficeSDK): BackOffice (analytics,
// FAQ, store setting), DorberoId (player accounts and their overlay), DorberoSettings, Account,
// AndroidStore, ILogger and the listener interfaces. The game's own BackOfficeSDK files
// (CustomParams, IFacebookTokenCallback) are used as they are. BackOffice starts and accepts events;
// DorberoId signs nobody in: its Init reports failure on the next frame (no back office to reach),
// so there is no current account and the overlay cannot open.
using System;
using SdkStandIn;

namespace BackOfficeSDK
{
    public enum AndroidStore { Google, Amazon }

    public interface ILogger
    {
        void LogDebug(string message);
        void LogError(string message);
    }

    public class Account
    {
        public long id;
        public string token;
        public bool isRegistered;
    }

    public interface IDorberoIdInitializationListener
    {
        void OnInitialized(Account account);
        void OnInitializationFailed(Account account, string message);
    }

    public interface IDorberoIdOverlayListener
    {
        void OnOverlayClosed(Account account);
        void OnOverlayError(string message);
        void OnFacebookLoginRequired(IFacebookTokenCallback facebookTokenCallback);
        void OnFacebookUnlinked();
    }

    public class DorberoSettings
    {
        static DorberoSettings instance;

        public static DorberoSettings Instance => instance ?? (instance = new DorberoSettings());

        public bool IsProduction { get; set; }
    }

    public static class BackOffice
    {
        public static bool LogEnable { get; set; }
        public static AndroidStore Store { get; set; }
        public static string PushToken { get; set; }
        public static string GameUserId { get; set; }
        public static bool IsInitialized { get; private set; }

        // Raised once the SDK has started, with whether it succeeded.
        public static event Action<bool> Initialize;

        static bool starting;

        // A host reset starts a new run of the app: the SDK is not started.
        static BackOffice()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                starting = false;
                IsInitialized = false;
            };
        }

        // Starts the SDK; it reports itself initialised on the next frame.
        public static void InitSDK()
        {
            if (IsInitialized || starting) return;
            starting = true;
            SdkCallbacks.NextFrame(() =>
            {
                starting = false;
                IsInitialized = true;
                Initialize?.Invoke(true);
            });
        }

        // The FAQ pages are fetched from the back office on demand; there is nothing to prepare.
        public static void InitFAQ() { }

        public static void ShowFAQ()
        {
            if (LogEnable) UnityEngine.Debug.Log("BackOffice: FAQ needs the back office, not reachable");
        }

        public static void AppOpen(string appKey) { }

        public static void SendEvent(string eventName, CustomParams parameters) { }

        public static void Purchase(float amount, string currency, string productId) { }
    }

    public static class DorberoId
    {
        static ILogger logger;

        public static bool IsInitialized { get; private set; }

        public static Account CurrentAccount { get; private set; }

        public static string Language { get; private set; } = "en";

        public static void SetLogger(ILogger value)
        {
            logger = value;
        }

        // Accepts a two-letter language code for the overlay.
        public static bool SetLanguage(string language)
        {
            if (string.IsNullOrEmpty(language) || language.Length != 2) return false;
            Language = language.ToLowerInvariant();
            return true;
        }

        public static void Init(IDorberoIdInitializationListener listener)
        {
            const string reason = "Back office not reachable";
            logger?.LogError("Init failed: " + reason);
            if (listener != null) SdkCallbacks.NextFrame(() => listener.OnInitializationFailed(null, reason));
        }

        public static void Show(IDorberoIdOverlayListener listener)
        {
            const string reason = "Not initialized";
            logger?.LogError("Overlay: " + reason);
            if (listener != null) SdkCallbacks.NextFrame(() => listener.OnOverlayError(reason));
        }
    }
}
