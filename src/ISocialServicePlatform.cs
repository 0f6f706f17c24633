/*
 * Social platform wrapper: authenticate, optionally as a manual request, read the local user id,
 * and report scores and achievement progress, each report answering through a bool callback.
 */
using System;

public interface ISocialServicePlatform
{
    bool IsAuthenticated();
    void Authenticate(bool isManually = false);
    string GetLocalUserId();
    void ReportScore(long score, string board, Action<bool> callback);
    bool IsAchievementsSupported();
    void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback);
}
