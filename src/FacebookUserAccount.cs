/*
 * Account backed by the current Facebook access token; it is active only while a Facebook login
 * exists and reports Facebook as its server auth type.
 */
using System;
using Facebook.Unity;
using UnityEngine;
using Object = UnityEngine.Object;

public class FacebookUserAccount : UserAccount
{
    public override string GetToken()
    {
        return AccessToken.CurrentAccessToken.TokenString;
    }

    public override string GetUserId()
    {
        return AccessToken.CurrentAccessToken.UserId;
    }

    public override bool IsActive()
    {
        return FacebookActions.IsFacebookLoggedIn();
    }

    public override string GetServerAuthType()
    {
        return "Facebook";
    }
}
