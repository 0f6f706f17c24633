// Stand-in for Unity's UnityEngine.Social and the UnityEngine.SocialPlatforms interfaces it hands out. The built-in
// platform signs nobody in: the local user is not authenticated, Authenticate answers false, reports answer false.
// Another platform (a Google Play Games stand-in) may be set as Social.Active.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
    }

    internal sealed class LocalUserStandIn : ILocalUser
    {
        public string userName => "";
        public string id => "";
        public bool authenticated => false;
        public void Authenticate(Action<bool> callback) { if (callback != null) callback(false); }
    }

    internal sealed class LocalPlatformStandIn : ISocialPlatform
    {
        readonly LocalUserStandIn m_User = new LocalUserStandIn();

        public ILocalUser localUser => m_User;
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
        public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
        // Shows nothing: nobody is signed in.
        public void ShowAchievementsUI() { }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform s_Active;

        public static ISocialPlatform Active
        {
            get => s_Active ?? (s_Active = new LocalPlatformStandIn());
            set => s_Active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }
}
