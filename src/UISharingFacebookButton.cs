/*
 * Shares a link to Facebook through SharingManager and reports the share to analytics.
 * SetCustomLink fills the link and the screen source from the OpenGraph settings; until it is
 * called, the link stays empty. When no SharingManager instance exists, the press does nothing and
 * sends no analytics.
 */
using Facebook.Unity;
using UnityEngine;

public class UISharingFacebookButton : MonoBehaviour
{
    public FacebookDelegate<IShareResult> callback;
    string link = string.Empty;
    string analyticsShareScreenSource;

    public void OnShareButtonAction()
    {
        if (MonoSingleton<SharingManager>.HasInstance)
        {
            MonoSingleton<SharingManager>.Instance.ShareToFaceBook(link, callback);

            var reportData = new DTOShare
            {
                type = "fb",
                screenSource = analyticsShareScreenSource,
                triggeredBy = "user",
            };

            MonoSingleton<AnalyticsController>.Instance.Call<ISocialHandler>(x => x.Share(reportData));
        }
    }

    public void SetCustomLink(string id, params object[] keys)
    {
        OpenGraphSharingSettings settings = MonoSingleton<SharingManager>.Instance.ogSettings;
        link = settings.GetCustomLink(id, keys);
        analyticsShareScreenSource = settings.GetAnalyticsSourceId(id, keys);
    }
}
