/*
 * Base ISocialServicePlatform over Unity's Social API. Authentication state, user id and scores go
 * straight through Social.Active, while authentication and achievements are left to subclasses,
 * which must override ReportProgress when IsAchievementsSupported returns true.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class UnityNativeSocialServicesPlatform : ISocialServicePlatform
{
	public virtual void Authenticate(bool isManually = false)
	{
	}

	public bool IsAuthenticated()
	{
		return Social.Active.localUser.authenticated;
	}

	public string GetLocalUserId()
	{
		return  Social.Active.localUser.id;
	}

	public virtual void ReportScore(long score, string board, Action<bool> callback)
	{
		Social.ReportScore(score, board, callback);
	}

	public virtual bool IsAchievementsSupported()
	{
		return false;
	}

	public virtual void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
	{
		throw new NotSupportedException();
	}

}
