/*
 * Forwards game analytics callbacks to the Facebook SDK. Awake registers the component with
 * AnalyticsController and keeps it alive across scenes. OnStart loads the settings asset, and it
 * must run before any handler, because every handler filters settings.events. Login, LevelComplete
 * and an authorized ResultTransaction pick configured Facebook events whose IsReady passes and log
 * them by id. The data struct passed to SetData supplies the day and purchase counts that day and
 * purchase events read back through AnalyticsController.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;
using AnalyticsUtils;
using Facebook.Unity;
using UnityEngine;

namespace FacebookTracker
{
    /// <summary>
    /// Facebook played direct sending of events.
    /// </summary>
    public class FacebookController : MonoBehaviour, IBaseAnalyticsHandler, ILevelHandler, IIAPHandler, IEnterHandler, ITrackerDataHandler, IAnalyticsHandler
    {
        /// <summary>
        /// Data.
        /// </summary>
        public TrackerData.STracker data = new TrackerData.STracker();

        /// <summary>
        /// Settings.
        /// </summary>
        public FacebookEventSettings settings;

        /// <summary>
        /// Check account created.
        /// </summary>
        public bool AccountCreated { get; set; }

        /// <summary>
        /// Check user is new.
        /// </summary>
        public bool IsNewUser { get; set; }

        /// <summary>
        /// Check Facebook log is enabled.
        /// </summary>
        public bool LogEnable { get; set; }

        /// <summary>
        /// Set data.
        /// </summary>
        /// <param name="data">Tracker data.</param>
        public void SetData(TrackerData.STracker data)
        {
            // The whole struct is replaced. FacebookDayEvent and FacebookPurchaseEvent read days
            // and purchases from this field.
            this.data = data;
        }

        /// <summary>
        /// Awake.
        /// </summary>
        void Awake()
        {
            // Surviving scene loads keeps the handler registered below pointing at a live object.
            DontDestroyOnLoad(gameObject);
            AnalyticsController.Instance.AddHandler(this);
        }

        /// <summary>
        /// Stater method.
        /// </summary>
        public void OnStart()
        {
            // No SDK initialisation happens here. Only the event settings and the debug logging
            // flag are loaded.
            settings = ResourceManager.GetAnalyticsSettings().facebookEventSettings;
            LogEnable = ResourceManager.GetGeneralSettings().DebugMode;
        }

        /// <summary>
        /// OnQuit.
        /// </summary>
        public void OnQuit()
        {
        }

        /// <summary>
        /// Update.
        /// </summary>
        public void OnUpdate()
        {
        }

        /// <summary>
        /// Pause.
        /// </summary>
        /// <param name="pause">is pause.</param>
        public void OnPause(bool pause)
        {
        }

        /// <summary>
        /// Scene changed.
        /// </summary>
        /// <param name="prevScene">Prev Scene.</param>
        /// <param name="newScene">New Scene.</param>
        public void OnSceneChanged(string prevScene, string newScene)
        {
        }

        /// <summary>
        /// Login to Facebook.
        /// </summary>
        public void Login()
        {
            // Day-threshold events are checked only on login.
            var evnts = settings.events.FindAll(x => x is FacebookDayEvent && x.IsReady());
            TrackEvents(evnts);
        }

        #region ILevelHandler

        /// <summary>
        /// When level complete.
        /// </summary>
        /// <param name="data">Level data.</param>
        public void LevelComplete(DTOLevel data)
        {
            // Only completed levels trigger level and level-sum events. There is no level-pass
            // event here.
            if (data.completed)
            {
                var events = settings.events.FindAll(x => (x is FacebookLevelEvent || x is FacebookSumLevelEvent) && x.IsReady());
                TrackEvents(events);
            }
        }

        #endregion

        #region IIAPHandler

        /// <summary>
        /// Result transaction.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="result">Result.</param>
        /// <param name="purchaseName">Purchase name.</param>
        /// <param name="paymentId">Payment id.</param>
        /// <param name="test">Test.</param>
        public void ResultTransaction(DTOBuyIap data, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
        {
            // Only authorized transactions are reported.
            if (result == TXN_RESULT.Authorized)
            {
                // Configured purchase events go out first, then the Facebook purchase itself.
                var events = settings.events.FindAll(x => x is FacebookPurchaseEvent && x.IsReady());
                TrackEvents(events);

                var dic = new Dictionary<string, object>
                    {
                        { "fb_content_id", data.iapProduct.Key }
                    };
                // The purchase is logged in USD using the product's USD price cast to float, with
                // the product key as fb_content_id.
                FB.LogPurchase((float)data.iapProduct.PriceUSD, "USD", dic);
            }
        }

        #endregion

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="facebookEvent">Facebook event.</param>
        public void TrackEvent(FacebookEvent facebookEvent)
        {
            // Save-flagged events are skipped when their SaveId is already in the adjustData
            // store, the same store that AppsFlyerController records into. This method never
            // records a save id itself.
            if (facebookEvent.ShouldBeSaved == true && StorageController.Instance.data.adjustData.IsEventTracked(facebookEvent.SaveId))
            {
                return;
            }

            // Only the event name is logged. FacebookEvent has no parameters, and an event with a
            // null or empty Id sends nothing.
            if (!string.IsNullOrEmpty(facebookEvent.Id))
            {
                FB.LogAppEvent(facebookEvent.Id);
            }
        }

        /// <summary>
        /// Tracks the events.
        /// </summary>
        /// <param name="facebookEvents">Facebook events.</param>
        public void TrackEvents(List<FacebookEvent> facebookEvents)
        {
            // Events are sent in list order, each one checked on its own.
            for (var i = 0; i < facebookEvents.Count; i++)
            {
                TrackEvent(facebookEvents[i]);
            }
        }

        #region IAnalyticsHandler

        /// <summary>
        /// The remaining IAnalyticsHandler members do nothing for this tracker.
        /// </summary>
        public void Connect()
        {
        }

        public void AccountEntered()
        {
        }

        public void Balance(DTOBalance data)
        {
        }

        public void ConnectToFacebook(int levelId)
        {
        }

        public void DailyBonus(DTODailyBonus data)
        {
        }

        public void DepositTrigger(IAPProduct iapProduct, string triggerType, int triggerTypeId, string player_location)
        {
        }

        public void Disconnect()
        {
        }

        public void DisconnectFacebook(int levelId)
        {
        }

        public void LevelAbort()
        {
        }

        public void LevelOpened(DTOLevel data)
        {
        }

        public void LevelSet(DTOLevel data)
        {
        }

        public void LevelLoaded(DTOLevel data)
        {
        }

        public void Registration()
        {
        }

        public void SendDeviceInfo(DeviceInfo info)
        {
        }

        public void SendTransaction(IAPProduct iapProduct)
        {
        }

        public void SetPushToken(string token)
        {
        }

        public void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer)
        {
        }

        public void TrackBankPopupEvents()
        {
        }

        public void Unsync(DTOUnsync data)
        {
        }

        public void UserProfile(string id, int social_type_id = 1)
        {
        }

        public void LevelFirstMoveMaked(DTOLevel data)
        {
        }

        public void ProgressionEndLevel(DTOLevel data)
        {
        }

        public void SetUserID(string userID, int levelId)
        {
        }

        #endregion
    }
}
