// Stand-in for Unity's UnityEngine.Application and its enums (RuntimePlatform, SystemLanguage,
// NetworkReachability). The game runs as the Android build; paths come from UnityEngine.StandIn.Host
// (PersistentDataPath, DataRoot); version, identifier, language and reachability are Host settings;
// OpenURL and Quit are recorded on the Host for tests; logMessageReceived is fed by Debug.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get { return StandIn.Host.PersistentDataPath; } }
        public static string streamingAssetsPath { get { return Path.Combine(StandIn.Host.DataRoot, "StreamingAssets"); } }
        public static string dataPath { get { return StandIn.Host.DataRoot; } }
        public static string absoluteURL { get { return ""; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get { return StandIn.Host.Version; } }
        public static string identifier { get { return StandIn.Host.BundleIdentifier; } }
        public static SystemLanguage systemLanguage { get { return StandIn.Host.Language; } }
        public static NetworkReachability internetReachability { get { return StandIn.Host.Reachability; } }
        /// <summary>
        /// The value is only stored here, and ResetStandIn puts it back to -1. Nothing in this stub
        /// paces frames by it, whereas Unity caps the player's frame rate with it.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            StandIn.Host.LastOpenedUrl = url;
        }

        public static void Quit()
        {
            StandIn.Host.QuitRequested = true;
        }

        // Not supported on Android in Unity: answers false, as the player does there.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            return false;
        }

        public static void ForceCrash(int mode)
        {
            // This stub only logs an error and returns, whatever the mode is, whereas Unity's
            // ForceCrash really crashes the player.
            Debug.LogError("Application.ForceCrash(" + mode + ") requested");
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }

        internal static void ResetStandIn()
        {
            logMessageReceived = null;
            targetFrameRate = -1;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }
}
