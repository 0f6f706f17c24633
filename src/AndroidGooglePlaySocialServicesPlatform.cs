/*
 * Google Play Games version of the Unity social platform. It hands authentication to
 * GplayServices, and when that connection callback fires it passes the local user id to the
 * referrals manager. Achievements are reported through Unity's Social API.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using RALSARIO.Referrals;

public class AndroidGooglePlaySocialServicesPlatform : UnityNativeSocialServicesPlatform 
{
	public override void Authenticate(bool isManually = false)
	{
		GplayServices.InitAndConnect(isManually,OnConnectedToGPlayServices);
	}

	public void OnConnectedToGPlayServices(bool temp)
	{
        RefferalsManager awesomeReferralsManager = RefferalsManager.GetInstance();

		var id = GetLocalUserId();
		var socialSegment = GetLocalUserId();
		// This runs whether authentication succeeded or failed, because the flag is not checked;
		// every argument other than id and socialSegment is null or int.MinValue.
		awesomeReferralsManager.SaveUser(null,null,int.MinValue,int.MinValue,int.MinValue,int.MinValue,null,int.MinValue,null, id, socialSegment, null, null);
    }


	public override bool IsAchievementsSupported()
	{
		return true;
	}

	public override void ReportProgress(SocialServices.AchievementData achievementData, Action<bool> callback)
	{
		// Reporting 100.0 percent unlocks the achievement in one step instead of adding to its
		// progress.
		Social.ReportProgress(achievementData.GplayId, 100.0, callback);
	}
}
