/*
 * Opens one of two fixed store links chosen by the build check, reports the rating to analytics
 * and marks progress as rated.
 */
using Assets.Scripts.Core;
using System;
public class UIRateUsPopup : UIPopupWindow {

    private string screenSource;
    private string triggeredBy;

    /// <summary>
    /// Should be called before RateUsAction; otherwise the analytics event gets null values for
    /// both fields.
    /// </summary>
    public void SetScreenSource(string screenSource, string triggeredBy)
    {
        this.screenSource = screenSource;
        this.triggeredBy = triggeredBy;
    }

    public void RateUsAction()
    {
        if (GeneralSettings.IsAmazonBuild())
        {
            AppUtils.OpenLinkInNewTab("https://www.studio.example/family-zoo", false);
        }
        else
        {
            AppUtils.OpenLinkInNewTab("https://play.google.com/store/apps/details?id=com.example.zoo", false);
        }

        if (AnalyticsController.HasInstance)
        {
            DTORateApp data = new DTORateApp(screenSource, triggeredBy);
            AnalyticsController.Instance.Call<ISocialHandler>(x => x.RateApp(data));
        }

        StorageController.Instance.Progress.EverRatedUs = true;
    }

}
