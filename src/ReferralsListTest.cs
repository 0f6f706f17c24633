/*
 * Calls the referral server manager directly from a scene object for manual checks: initialising
 * with a given user id, joining as referral of the reported referrer, removing a referral and
 * requesting the list through the game's ReferralsController.
 */
using System;
using UnityEngine;
using RALSARIO.Core.Server;
using RALSARIO.Referrals;
using Object = UnityEngine.Object;


public class ReferralsListTest : MonoBehaviour
{
	public void Init(string userId)
	{
		RefferalsManager.GetInstance().Init(userId, ReferrerReceiver);
	}

	public void ReferrerReceiver(string referrerId)
	{
		Debug.LogError("OnInitRefferalsManager " + referrerId);
		RefferalsManager.GetInstance().MakeMyselfReferralTo(referrerId, null);
	}

	public void RemoveReferrer(string referrerId)
	{
		RefferalsManager.GetInstance().RemoveReferral(referrerId, null);
		Debug.LogError("Removed " + referrerId);
	}

	public void GetReferralList()
	{
		MonoSingleton<GameController>.Instance
			.ReferralsController.LoadReferralsRequest();
	}
}
