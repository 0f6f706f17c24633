/*
 * Account backed by the platform social service; it is active while the local user is
 * authenticated and returns the local user id as both token and id.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SocialServicesUserAccount : UserAccount
{
    public override string GetToken()
    {
        return SocialServices.SocialServicesPlatform.GetLocalUserId();
    }

    public override string GetUserId()
    {
        return SocialServices.SocialServicesPlatform.GetLocalUserId();
    }

    public override bool IsActive()
    {
        return SocialServices.SocialServicesPlatform.IsAuthenticated();
    }
}
