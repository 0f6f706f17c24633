// Stand-in for the RALSARIO referrals, smart-share and push SDK (RefferalsManager, SmartShareManager,
// PushNotificationsManager). The game's own RALSARIO.Core.Server and RALSARIO.Referrals.User files are
// used as they are. The managers keep what they are given (the player's id and profile fields, share
// requests, the push player id); calls that need the referral server answer, on the next frame, with
// a response whose status is "error", and no referrer ever arrives.
using System;
using System.Collections.Generic;
using RALSARIO.Core.Server;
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

        // Profile fields given to SaveUser, by name; a later call overwrites the fields it gives.
        public Dictionary<string, object> SavedUser { get; } = new Dictionary<string, object>();

        // Remembers the player; the referrer callback runs only when the app was opened from a
        // referral link, which does not happen here.
        public void Init(string userId, Action<string> referrerReceiver)
        {
            UserId = userId;
        }

        // int.MinValue and null mean "leave this field as it is".
        public void SaveUser(string name, string avatar = null, int level = int.MinValue, int stars = int.MinValue,
            int refScore = int.MinValue, int takenScore = int.MinValue, string source = null, int versionId = int.MinValue,
            string fbId = null, string socialId = null, string socialSegment = null, string extra1 = null, string extra2 = null)
        {
            Keep("name", name);
            Keep("avatar", avatar);
            Keep("level", level);
            Keep("stars", stars);
            Keep("ref_score", refScore);
            Keep("taken_score", takenScore);
            Keep("source", source);
            Keep("version", versionId);
            Keep("fb", fbId);
            Keep("social", socialId);
            Keep("social_segment", socialSegment);
            Keep("extra1", extra1);
            Keep("extra2", extra2);
        }

        void Keep(string key, string value)
        {
            if (value != null) SavedUser[key] = value;
        }

        void Keep(string key, int value)
        {
            if (value != int.MinValue) SavedUser[key] = value;
        }

        // Whether the referral server knows this player; it is never reached here.
        public bool IsUserCreated()
        {
            return false;
        }

        public void MakeMyselfReferralTo(string referrerId, Action<ServerResponse<string>> callback)
        {
            Fail(callback);
        }

        public void ReferralList(Action<ServerResponse<User[]>> callback)
        {
            Fail(callback);
        }

        public void RemoveReferral(string referralId, Action<ServerResponse<string>> callback)
        {
            Fail(callback);
        }

        public void TakeReferral(string referralId, int level, Action<ServerResponse<string>> callback)
        {
            Fail(callback);
        }

        static void Fail<T>(Action<ServerResponse<T>> callback)
        {
            if (callback != null) SdkCallbacks.NextFrame(() => callback(new ServerResponse<T> { status = "error" }));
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
