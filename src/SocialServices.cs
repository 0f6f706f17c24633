/*
 * Static entry point for achievements and the level leaderboard. Init loads the achievement id
 * mappings once from the achievementsData JSON resource. The platform is created lazily on first
 * access and is always the Google Play one. Completing an achievement looks up its mapping by enum
 * name, reports it through the platform and records the outcome in saved progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using SimpleJSON;
using UnityEngine;

public static class SocialServices
{
	/// <summary>
	/// Names must match the uid strings in the achievementsData resource, because
	/// CompleteAchievement matches on id.ToString().
	/// </summary>
	public enum AchievementIds
	{
		CompleteTutorial,
		Complete3LevelWithOutFail,
		Complete5LevelWithOutFail,
		Complete10LevelWithOutFail,
		Complete15LevelWithOutFail,
		UseAnyPowerOutsideTutorial,
		UnlockBooster1,
		UnlockBooster2,
		UnlockBooster3,
		UnlockBooster4,
		UnlockBooster5,
		UnlockBooster6,
		RestoreLocation1,
		RestoreLocation2,
		RestoreLocation3,
		UnlockBooster0
	}

	public static  void Init()
	{
		if (_isInit)
		{
			return;
		}
		_isInit = true;
		// Init must run before CompleteAchievement, because until then this list is null and
		// FirstOrDefault would throw.
		_achievementsData = new List<AchievementData>();
		ParseAchievementsData();
	}

	public static ISocialServicePlatform SocialServicesPlatform
	{
		get
		{
			if (_socialServicesPlatform == null)
			{
				_socialServicesPlatform = GetDefaultSocialServicesPlatform();
			}
			return _socialServicesPlatform;
		}
	}

	private static ISocialServicePlatform GetDefaultSocialServicesPlatform()
	{
	
		return new AndroidGooglePlaySocialServicesPlatform();
	}

	private static void ParseAchievementsData()
	{
		TextAsset json = Resources.Load("achievementsData") as TextAsset;
		// Expects a top-level array of objects with uid, gplayId and iosId; if the resource is
		// missing, json is null at this point.
		JSONNode achievementsDataJSON = JSONNode.Parse(json.text);
		for (int i = 0; i < achievementsDataJSON.Count; i++)
		{
			string uid = achievementsDataJSON[i]["uid"];
			string gplayId = achievementsDataJSON[i]["gplayId"];
			string iosId = achievementsDataJSON[i]["iosId"];

			AchievementData  achievementData = new AchievementData(uid, gplayId, iosId);

			_achievementsData.Add(achievementData);
		}
	}

	public static void PostLevelToLeaderBoard(int level)
	{
		// On other platforms the id stays empty, and the score is still reported when the user is
		// authenticated.
		string id = String.Empty;
		switch (Application.platform)
		{
			case RuntimePlatform.Android:
				id = ConstantsSocial.LEADERBOARD_LEVELS_ID_ANDROID;
				break;
			case RuntimePlatform.IPhonePlayer:
				id = ConstantsSocial.LEADERBOARD_LEVELS_ID_IOS;
				break;
		}

		if (SocialServicesPlatform.IsAuthenticated())
		{
			SocialServicesPlatform.ReportScore(level, id, (succes) => { Debug.Log("report level to social-succes"); });
		}
	}

	public static void CompleteAchievement(AchievementIds id)
	{
		// A uid with no match gives a default struct with null ids, and it is still passed on.
		AchievementData achievementData = _achievementsData.FirstOrDefault(x => x.Uid == id.ToString());

		if (SocialServicesPlatform.IsAchievementsSupported())
		{
			if (SocialServicesPlatform.IsAuthenticated())
			{
				SocialServicesPlatform.ReportProgress(achievementData, (succes) =>
				{
					StorageController.Instance.Progress.CompletedAchievements.Add(
						new ProgressData.AchievementData() { id = id, value = succes});
				});
			}
			else
			{
				// Completions made without authentication are stored with value false, the same as
				// a failed report.
				StorageController.Instance.Progress.CompletedAchievements.Add(
					new ProgressData.AchievementData() {id = id, value = false});
			}
		}
	}

	
	private static List<AchievementData> _achievementsData;
	private static ISocialServicePlatform _socialServicesPlatform;
	private static bool _isInit;

	public struct AchievementData
	{
		public string Uid;
		public string GplayId;
		public string IosId;

		public AchievementData(string id, string gplayId, string iosId)
		{
			Uid = id;
			GplayId = gplayId;
			IosId = iosId;

		}
	}
}
