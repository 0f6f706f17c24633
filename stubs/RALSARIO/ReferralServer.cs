// Stand-in for the RALSARIO referral server, which lives outside this code and cannot be reached: a small
// working replacement that the RefferalsManager stand-in asks in-process. It keeps each player as the SDK
// saves them (name, avatar id, Facebook id, score), who referred them, and the score up to which that
// referrer took rewards. A player's referral link carries the player's id. The records live in a file
// in the data folder (Application.persistentDataPath), as a server keeps its players across app starts.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RALSARIO.Referrals.StandIn
{
    public static class ReferralServer
    {
        const string LinkPrefix = "https://referrals.invalid/r/";

        [Serializable]
        internal class Record
        {
            public string id;
            public string name;
            public string aid;
            public string fb;
            public string referrer;
            public int ref_score;
            public int taken_score;
        }

        [Serializable]
        class Records
        {
            public List<Record> players = new List<Record>();
        }

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "referral-server.json"); }
        }

        /// <summary>
        /// Only a test's own call does this: another player installs the game through the link, and
        /// their game makes them the link owner's referral and saves their name, avatar and level, as
        /// the SDK does on their device. Returns the new player's id (null for a link of nobody).
        /// </summary>
        public static string InstallThrough(string link, string name, string avatarId, int level)
        {
            string id = Guid.NewGuid().ToString("N");
            if (!Refer(id, ReferrerIn(link))) return null;
            Save(id, name, avatarId, null, level);
            return id;
        }

        internal static string LinkOf(string playerId)
        {
            return LinkPrefix + Uri.EscapeDataString(playerId);
        }

        static string ReferrerIn(string link)
        {
            return link != null && link.StartsWith(LinkPrefix) ? Uri.UnescapeDataString(link.Substring(LinkPrefix.Length)) : null;
        }

        internal static bool Knows(string playerId)
        {
            return Load().players.Exists(p => p.id == playerId);
        }

        // Null and int.MinValue leave a field as it is; a new player is created.
        internal static void Save(string playerId, string name, string avatarId, string fbId, int score)
        {
            Change(playerId, true, p =>
            {
                if (name != null) p.name = name;
                if (avatarId != null) p.aid = avatarId;
                if (fbId != null) p.fb = fbId;
                if (score != int.MinValue) p.ref_score = score;
                return true;
            });
        }

        // A player is referred once, by someone else.
        internal static bool Refer(string playerId, string referrerId)
        {
            if (string.IsNullOrEmpty(playerId) || string.IsNullOrEmpty(referrerId) || playerId == referrerId) return false;
            return Change(playerId, true, p =>
            {
                if (p.referrer != null) return false;
                p.referrer = referrerId;
                return true;
            });
        }

        internal static User[] ReferralsOf(string referrerId)
        {
            List<User> list = new List<User>();
            foreach (Record p in Load().players)
                if (p.referrer != null && p.referrer == referrerId)
                    list.Add(new User { id = p.id, name = p.name, aid = p.aid, fb = p.fb, ref_score = p.ref_score, taken_score = p.taken_score });
            return list.ToArray();
        }

        internal static bool Remove(string referrerId, string referralId)
        {
            return Change(referralId, false, p =>
            {
                if (referrerId == null || p.referrer != referrerId) return false;
                p.referrer = null;
                p.taken_score = 0;
                return true;
            });
        }

        internal static bool Take(string referrerId, string referralId, int score)
        {
            return Change(referralId, false, p =>
            {
                if (referrerId == null || p.referrer != referrerId) return false;
                p.taken_score = score;
                return true;
            });
        }

        static bool Change(string playerId, bool create, Func<Record, bool> change)
        {
            if (string.IsNullOrEmpty(playerId)) return false;
            Records all = Load();
            Record p = all.players.Find(x => x.id == playerId);
            if (p == null)
            {
                if (!create) return false;
                p = new Record { id = playerId };
                all.players.Add(p);
            }
            if (!change(p)) return false;
            File.WriteAllText(FilePath, JsonUtility.ToJson(all));
            return true;
        }

        static Records Load()
        {
            Records all = new Records();
            if (File.Exists(FilePath)) JsonUtility.FromJsonOverwrite(File.ReadAllText(FilePath), all);
            return all;
        }
    }
}
