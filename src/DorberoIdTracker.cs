/*
 * Forwards an account id as a decimal string to the AppsFlyer customer user id and to
 * GuruTraff.AppUserId.
 */
using AppsFlyerTracker;
using GuruTraffSDK;
using UnityEngine;

public class DorberoIdTracker
{
    public void UpdateUserId(long userId)
    {
        AnalyticsController.Instance.Call<AppsFlyerController>((x) =>
        {
            x.SetCustomerUserID(userId.ToString());
        });
        
        GuruTraff.AppUserId = userId.ToString();
    }
}
