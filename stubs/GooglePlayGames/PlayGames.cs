// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi) and the bits of
// its Java bridge the game's own files name (Com.Google.Android.Gms.Common.Api GoogleApiClient,
// PendingResult, Status; Com.Google.Android.Gms.Games.Stats Stats_LoadPlayerStatsResultObject).
// It signs nobody in: activation works, a sign-in attempt comes back unsuccessful on the next frame,
// and calls that need a signed-in player answer with failure.
using System;
using Com.Google.Android.Gms.Common.Api;
using GooglePlayGames.BasicApi;
using SdkStandIn;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum ResponseStatus
    {
        Success = 1,
        SuccessWithStale = 2,
        LicenseCheckFailed = -1,
        InternalError = -2,
        NotAuthorized = -3,
        VersionUpdateRequired = -4,
        Timeout = -5
    }

    public struct PlayGamesClientConfiguration
    {
        public static readonly PlayGamesClientConfiguration DefaultConfiguration = new Builder().Build();

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesUserProfile : IUserProfile
    {
        internal PlayGamesUserProfile(string displayName, string playerId, string avatarUrl)
        {
            userName = displayName;
            id = playerId;
            AvatarURL = avatarUrl;
        }

        public string userName { get; }
        public string id { get; }
        public string AvatarURL { get; }
    }

    // The signed-out local player.
    public class PlayGamesLocalUser : PlayGamesUserProfile, ILocalUser
    {
        internal PlayGamesLocalUser() : base(string.Empty, string.Empty, string.Empty) { }

        public bool authenticated => false;

        public void Authenticate(Action<bool> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(false));
        }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        PlayGamesPlatform(PlayGamesClientConfiguration configuration) { }

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance => instance ?? (instance = new PlayGamesPlatform(PlayGamesClientConfiguration.DefaultConfiguration));

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            if (instance == null) instance = new PlayGamesPlatform(configuration);
        }

        // Makes this the platform behind UnityEngine.Social.
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser => user;

        public void SignOut() { }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(false));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(false));
        }

        public void ShowAchievementsUI()
        {
            if (DebugLogEnabled) Debug.Log("Play Games: achievements UI needs a signed-in player");
        }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public class GoogleApiClient { }

    public class Status
    {
        public Status(int statusCode, string statusMessage)
        {
            StatusCode = statusCode;
            StatusMessage = statusMessage;
        }

        public int StatusCode { get; }
        public string StatusMessage { get; }

        public int getStatusCode() { return StatusCode; }
        public string getStatusMessage() { return StatusMessage; }
        public bool isSuccess() { return StatusCode <= 0; }
    }

    // A result that arrives later; here it is known at once and handed over on the next frame.
    public class PendingResult<R> where R : Result
    {
        readonly R result;

        public PendingResult(R result)
        {
            this.result = result;
        }

        public void setResultCallback(ResultCallback<R> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback.onResult(result));
        }
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    // Player stats need a signed-in player, so the result is the "sign in required" status, no stats.
    public class Stats_LoadPlayerStatsResultObject : Stats_LoadPlayerStatsResult
    {
        static readonly Status signInRequired = new Status(4, "SIGN_IN_REQUIRED");

        public Status getStatus() { return signInRequired; }

        public PlayerStats getPlayerStats() { return null; }
    }
}
