/*
 * Timed business action that lets the player watch an ad. It is ready only in the built state with
 * a ready ad placement, and the action may first ask for consent. A completed video restarts the
 * timer and hides the banner found under the building.
 */
using Ads;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/AdsTimedBusiness")]
    public class AdsTimedActionBusiness : TimedActionBusiness
    {
        [SerializeField]
        protected string placement;

        protected RandomGameObject randomObject;

        public override void Init()
        {
            base.Init();
            // A found unit replaces the first timer interval with the ad unit's interval.
            var unit = AdvertisementManager.Instance.Settings.GetUnit(placement);
            if (unit)
            {
                Time[0] = unit.Interval;
            }
        }

        public virtual void Action(string placement)
        {
            if (Ready())
            {
                // With the ask popup enabled, the ad is shown only if the player accepts.
                // Otherwise it is requested at once as if accepted.
                bool showPopup = AdvertisementManager.Instance.showAskPopup;
                if (showPopup)
                {
                    var popupFactory = MonoSingleton<UIMainController>.Instance;
                    UIAskPopup askPopup = popupFactory.GetWindow<UIAskPopup>("AskAdsPopup");
                    askPopup.OpenPopup(x => OnAccepted(x, placement), false);    
                }
                else
                {
                    AdvertisementManager.Instance.showAskPopup = false;
                    OnAccepted(new PopupCallbackParameters() {CallbackType = PopupCallbackType.Accepted}, placement);
                }
            }
            else
            {
                UILostConnectionPopup lostConnectionPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
                // Not ready: the lost-connection popup opens and the base action is skipped.
                lostConnectionPopup.OpenPopupWaitForIAPInitialized(OnLostConnection);
                return;
            }
            // Runs right after the popup opens or the ad is requested, not after the player
            // answers or the video ends.
            base.Action();
        }

        public override void Action()
        {
            Action(placement);
        }

        protected virtual void OnAccepted(PopupCallbackParameters param, string placement)
        {
            if (param.CallbackType == PopupCallbackType.Accepted)
            {
                // Subscribes before Show, and OnVideoCompleted unsubscribes, so each accepted show
                // handles one completion.
                AdvertisementManager.Instance.OnVideoCompleted += OnVideoCompleted;
                AdvertisementManager.Instance.Show(placement);
            }
        }

        protected virtual void OnVideoCompleted(AdvertisementProvider provider, string placement)
        {
            AdvertisementManager.Instance.OnVideoCompleted -= OnVideoCompleted;
            // Without a banner found by Ready, the timer is not restarted.
            if (randomObject == null)
            {
                return;
            }
            StartTime = DateTimeUtils.GetCurrentTime();
            randomObject.HideAll();
            activeCloud = false;
        }
        private void FindBanner()
        {
            if (!randomObject && BusinessBuilding)
            {
                randomObject = BusinessBuilding.GetComponentInChildren<RandomGameObject>();
            }
        }
        /// <summary>
        /// Checks in order the built state, manager presence, unit readiness and ad readiness. On
        /// success it also caches the banner as a side effect.
        /// </summary>
        public override bool Ready()
        {
            if (CurrentState == State.Built)
            {
                if (AdvertisementManager.HasInstance)
                {
                    if (AdvertisementManager.Instance.IsUnitReady(placement))
                    {
                        if (AdvertisementManager.Instance.IsReady(placement))
                        {
                            FindBanner();
                            return true;
                        }
                    }
                }
            }
            return false;
        }


        public override string GetCloudInfo()
        {
            if (Ready())
            {
                // Each ready query picks a new random banner before returning the localized ready
                // text.
                if (randomObject)
                {
                    randomObject.SetRandom();
                }
                return Language.Get("AdsBanner.Ready", "Business");
            }
            return Language.Get("AdsBanner.NotReady", "Business");
        }

        public override void CloudAction()
        {
            Action();
        }

        private void OnLostConnection(PopupCallbackParameters obj)
        {
        }
    }
}
