/*
 * An ad unit that gives no reward of its own: its start and failure hooks do nothing, so
 * CachedReward is never set here. When a video completes, it looks up the UIAdvertisementPopup
 * window registered under popupId and opens it for that placement.
 */
using UnityEngine;

namespace Ads
{
    [CreateAssetMenu(menuName = "Settings/Advertisement/AdsShowPopupUnit")]
    public class AdsShowPopupUnit : AdsUnit
    {
        [SerializeField] protected string popupId = "AdvertisementPopup";

        public override void OnVideoStarted(AdvertisementProvider provider, string placement)
        {
            // does nothing
        }

        /** Called when advertisement video is failed. */
        public override void OnVideoFailed(AdvertisementProvider provider, string placement)
        {
            // does nothing
        }

        /** Called when advertisement video is played. */
        public override void OnVideoCompleted(AdvertisementProvider provider, string placement)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIAdvertisementPopup>(popupId);

            if (window)
            {
                window.OpenPopup(placement, null, false);
            }
        }
    }
}
