// Stand-in for the RALSARIO referrals, smart-share and push SDK (RefferalsManager, SmartShareManager,
// PushNotificationsManager). The game's own RALSARIO.Core.Server and RALSARIO.Referrals.User files are
// used as they are. RefferalsManager asks the referral server stand-in (ReferralServer.cs) and answers on
// the next frame, "ok" with the data or "error" where the server refuses; it builds the player's referral
// link, and no referrer ever arrives, as the app is never opened from a link here. The share and push
// managers keep what they are given (share requests, the push player id).
using System;
using System.Collections.Generic;
using RALSARIO.Core.Server;
using RALSARIO.Referrals.StandIn;
using SdkStandIn;

namespace RALSARIO.Referrals
{
    public class RefferalsManager
    {
        static RefferalsManager instance;

        public static RefferalsManager GetInstance()
        {
            return instance ?? (instance = new RefferalsManager());
        }

        public string UserId { get; private set; }

        // The link this player shares; a player who installs through it becomes this player's referral.
        public string Link { get; private set; }

        // Remembers the player; the referrer callback runs only when the app was opened from a
        // referral link, which does not happen here.
        public void Init(string userId, Action<string> referrerReceiver)
        {
            UserId = userId;
            Link = string.IsNullOrEmpty(userId) ? null : ReferralServer.LinkOf(userId);
        }

        // int.MinValue and null mean "leave this field as it is". The server keeps what a referrer is
        // shown: name, avatar, Facebook id, and the score (the level reached, or the score given).
        public void SaveUser(string name, string avatar = null, int level = int.MinValue, int stars = int.MinValue,
            int refScore = int.MinValue, int takenScore = int.MinValue, string source = null, int versionId = int.MinValue,
            string fbId = null, string socialId = null, string socialSegment = null, string extra1 = null, string extra2 = null)
        {
            ReferralServer.Save(UserId, name, avatar, fbId, refScore != int.MinValue ? refScore : level);
        }

        // Whether the referral server knows this player.
        public bool IsUserCreated()
        {
            return UserId != null && ReferralServer.Knows(UserId);
        }

        public void MakeMyselfReferralTo(string referrerId, Action<ServerResponse<string>> callback)
        {
            Answer(callback, ReferralServer.Refer(UserId, referrerId), null);
        }

        public void ReferralList(Action<ServerResponse<User[]>> callback)
        {
            Answer(callback, UserId != null, UserId != null ? ReferralServer.ReferralsOf(UserId) : null);
        }

        public void RemoveReferral(string referralId, Action<ServerResponse<string>> callback)
        {
            Answer(callback, ReferralServer.Remove(UserId, referralId), null);
        }

        public void TakeReferral(string referralId, int level, Action<ServerResponse<string>> callback)
        {
            Answer(callback, ReferralServer.Take(UserId, referralId, level), null);
        }

        static void Answer<T>(Action<ServerResponse<T>> callback, bool ok, T data)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(new ServerResponse<T> { status = ok ? "ok" : "error", data = data }));
        }
    }
}

namespace RALSARIO.SmartShare
{
    public class SmartShareManager
    {
        static SmartShareManager instance;

        public static SmartShareManager GetInstance()
        {
            return instance ?? (instance = new SmartShareManager());
        }

        public class ShareRequest
        {
            public string body;
            public string imageLink;
            public string title;
            public string description;
        }

        // Every share asked for, in order.
        public List<ShareRequest> Shares { get; } = new List<ShareRequest>();

        // The short link comes from the share server and the sheet from the device; neither is
        // here, so the share is reported as not done.
        public void ShareShortLink(string body, string imageLink, string title, string description, Action<bool> callback)
        {
            Shares.Add(new ShareRequest { body = body, imageLink = imageLink, title = title, description = description });
            if (callback != null) SdkCallbacks.NextFrame(() => callback(false));
        }
    }
}

namespace RALSARIO.PushNotifications
{
    public class PushNotificationsManager
    {
        static PushNotificationsManager instance;

        public static PushNotificationsManager GetInstance()
        {
            return instance ?? (instance = new PushNotificationsManager());
        }

        public string PlayerId { get; private set; }

        public void Init(string playerId)
        {
            PlayerId = playerId;
        }
    }
}
