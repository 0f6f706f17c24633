/*
 * iOS platform that never authenticates but reports achievements as supported, and answers every
 * progress report with success without contacting Game Center.
 */
using System;


public class IOSGameCenterSocialServicesPlatform : UnityNativeSocialServicesPlatform
{
	public override void Authenticate(bool isManually = false)
	{
		//iOS Game Center Social auth disable
	}

	public override bool IsAchievementsSupported()
	{
		return  true;
	}


	public override void ReportProgress( SocialServices.AchievementData achievementData, Action<bool> callback)
	{
		callback(true);
	}
}
