/*
 * Snapshot of the ids held by each login service, refreshed when it is built and by
 * UpdateServicesData, so two snapshots can be compared to detect a login change.
 */
using Facebook.Unity;
using static SocialServices;
using UnityEngine;

public class UserAccountData
{
	public string FBUserId
	{
		get;
		private set;
	}

	public string FBToken
	{
		get;
		private set;
	}

	public string GooglePlayId
	{
		get;
		private set;
	}

	public string GameCenterId
	{
		get;
		private set;
	}

	public BackOfficeSDK.Account DorberoAccount
	{
		get;
		private set;
	}

	public UserAccountData()
	{
		UpdateServicesData();
	}

	public void UpdateServicesData()
	{
		// For a service that is not logged in, its fields are set to null.
		FBUserId = ((FacebookActions.IsFacebookLoggedIn() == false) ? null : AccessToken.CurrentAccessToken.UserId);
		FBToken = ((FacebookActions.IsFacebookLoggedIn() == false) ? null : AccessToken.CurrentAccessToken.TokenString);
		GooglePlayId = ((SocialServices.SocialServicesPlatform.IsAuthenticated() == false) ? null : SocialServices.SocialServicesPlatform.GetLocalUserId());
		// DorberoAccount is refreshed only once BackOfficeSDK.DorberoId is initialized; before
		// that it keeps its previous value.
		if (BackOfficeSDK.DorberoId.IsInitialized)
		{
			DorberoAccount = BackOfficeSDK.DorberoId.CurrentAccount;
		}
	}

	public bool IsChanged(UserAccountData other)
	{
		// Any differing id counts as a change; FBToken is not compared.
		if (FBUserId != other.FBUserId || GooglePlayId != other.GooglePlayId || GameCenterId != other.GameCenterId)
		{
			return true;
		}
		// Back-office accounts are compared by id and registration state when both exist;
		// otherwise a change is reported when exactly one of them is set.
		if (DorberoAccount != null && other.DorberoAccount != null)
		{
			return DorberoAccount.id != other.DorberoAccount.id || DorberoAccount.isRegistered != other.DorberoAccount.isRegistered;
		}
		return DorberoAccount != null || other.DorberoAccount != null;
	}
}
