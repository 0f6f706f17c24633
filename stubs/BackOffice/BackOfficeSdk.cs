// Stand-in for the BackOffice / DorberoId account SDK (namespace BackOfficeSDK): BackOffice (analytics,
// FAQ, store setting), DorberoId (player accounts and their overlay), DorberoSettings, Account,
// AndroidStore, ILogger and the listener interfaces. The game's own BackOfficeSDK files
// (CustomParams, IFacebookTokenCallback) are used as they are. BackOffice starts and accepts events;
// DorberoId signs nobody in: its Init completes on the next frame with a guest account of this device
// (not registered), and its overlay stays open until the player closes it (StandIn.CloseOverlay),
// still as that guest.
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

        static DorberoId()
        {
            UnityEngine.StandIn.Host.Resetting += () =>
            {
                IsInitialized = false;
                CurrentAccount = null;
                StandIn.Overlay = null;
            };
        }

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

        // Nobody signs in here: the SDK starts with a guest account for this device.
        public static void Init(IDorberoIdInitializationListener listener)
        {
            SdkCallbacks.NextFrame(() =>
            {
                if (CurrentAccount == null)
                {
                    var guest = Guid.NewGuid();
                    CurrentAccount = new Account { id = BitConverter.ToInt32(guest.ToByteArray(), 0) & int.MaxValue, token = guest.ToString("N"), isRegistered = false };
                }
                IsInitialized = true;
                logger?.LogDebug("Init: guest account " + CurrentAccount.id);
                listener?.OnInitialized(CurrentAccount);
            });
        }

        public static void Show(IDorberoIdOverlayListener listener)
        {
            if (!IsInitialized)
            {
                if (listener != null) SdkCallbacks.NextFrame(() => listener.OnOverlayError("Not initialized"));
                return;
            }
            StandIn.Overlay = listener;
        }

        // What the player does in the account overlay.
        public static class StandIn
        {
            internal static IDorberoIdOverlayListener Overlay;

            public static bool OverlayOpen => Overlay != null;

            // The player closes the overlay without signing in.
            public static void CloseOverlay()
            {
                IDorberoIdOverlayListener listener = Overlay;
                Overlay = null;
                listener?.OnOverlayClosed(CurrentAccount);
            }
        }
    }
}
