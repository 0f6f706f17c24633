/*
 * Forwards game analytics callbacks to the AppsFlyer SDK. Awake registers the component with
 * AnalyticsController and keeps it alive across scenes. OnStart loads the settings asset and
 * starts the SDK, and it must run before any handler, because every handler filters
 * settings.events. Login, LevelComplete, an authorized ResultTransaction, BankOpen and SessionTime
 * each pick the configured events of certain subclasses whose IsReady passes and hand them to
 * TrackEvents. TrackEvents skips save-flagged events already recorded in the persisted adjustData
 * store. The data struct passed to SetData holds the day and purchase counts that day and purchase
 * events read back through AnalyticsController.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using AnalyticsUtils;
using Bank;
using UnityEngine;

namespace AppsFlyerTracker
{
    /// <summary>
    /// Appsflyer played direct sending of eventsss.
    /// </summary>
    public class AppsFlyerController : MonoBehaviour, IBaseAnalyticsHandler, ILevelHandler, IIAPHandler, IEnterHandler, ITrackerDataHandler, IBankHandler, ISessionHandler, IAnalyticsHandler
    {
        /// <summary>
        /// Data.
        /// </summary>
        public TrackerData.STracker data = new TrackerData.STracker();

        /// <summary>
        /// Debug output writes one header line with the sent event name, then one "key : value"
        /// line for each parameter (LOG_FORMAT_PARAM).
        /// </summary>
        private const string LOG_FORMAT_EVENT = "[AppsFlyer]: {0}\n";
        private const string LOG_FORMAT_PARAM = "{0} : {1}\n";

        /// <summary>
        /// Settings.
        /// </summary>
        public AppsFlyerEventSettings settings;

        /// <summary>
        /// Check account created.
        /// </summary>
        public bool AccountCreated { get; set; }

        /// <summary>
        /// Check user is new.
        /// </summary>
        public bool IsNewUser { get; set; }

        /// <summary>
        /// Check appsflyer log is enabled.
        /// </summary>
        public bool LogEnable { get; set; }

        /// <summary>
        /// Set data.
        /// </summary>
        /// <param name="data">Tracker data.</param>
        public void SetData(TrackerData.STracker data)
        {
            // The whole struct is replaced. AppsFlyerDayEvent and AppsFlyerPurchaseEvent read days
            // and purchases from this field, so their IsReady results follow the latest value set
            // here.
            this.data = data;
        }

        /// <summary>
        /// Awake.
        /// </summary>
        void Awake()
        {
            // Surviving scene loads keeps the handler registered below pointing at a live object
            // for the whole run.
            DontDestroyOnLoad(gameObject);
            AnalyticsController.Instance.AddHandler(this);
        }

        /// <summary>
        /// Stater method.
        /// </summary>
        public void OnStart()
        {
            // Every handler below dereferences settings.events, so they throw on a null settings
            // until this line has run.
            settings = ResourceManager.GetAnalyticsSettings().appsFlyerSettings;
            AppsFlyer.setAppsFlyerKey(settings.appsFlyerKey);
            // Amazon builds register the Amazon app id and all other builds register the Android
            // id. Both branches then init with the same key and the callback object name
            // "AppsFlyerTrackerCallbacks".
            if (GeneralSettings.IsAmazonBuild())
            {
                AppsFlyer.setAppID(settings.appsFlyerAmazonAppId);
                AppsFlyer.init(settings.appsFlyerKey, "AppsFlyerTrackerCallbacks");
            }
            else
            {
                AppsFlyer.setAppID(settings.appsAndroidFlyerAppId);
                AppsFlyer.init(settings.appsFlyerKey, "AppsFlyerTrackerCallbacks");
            }

            // Verbose logging follows the general DebugMode flag, not the LogEnable property of
            // the settings asset.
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
        /// Login to Appsflyer.
        /// </summary>
        public void Login()
        {
            // Day-threshold events are checked only here. Each one compares the stored day count
            // against its own threshold, so several of them can fire on one login.
            var evnts = settings.events.FindAll(x => x is AppsFlyerDayEvent && x.IsReady());
            TrackEvents(evnts);
        }

        #region ILevelHandler

        /// <summary>
        /// When level complete.
        /// </summary>
        /// <param name="data">Level data.</param>
        public void LevelComplete(DTOLevel data)
        {
            // An incomplete level sends nothing.
            if (data.completed)
            {
                // Level, level-sum and level-pass events are all checked on completion. Level-pass
                // events are always ready, so they go out on every completed level unless their
                // save id is already recorded.
                var events = settings.events.FindAll(x => (x is AppsFlyerLevelEvent
                    || x is AppsFlyerSumLevelEvent
                    || x is AppsFlyerLevelPassEvent) && x.IsReady());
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
            // Only authorized transactions are reported. Any other result sends neither the
            // configured events nor af_purchase.
            if (result == TXN_RESULT.Authorized)
            {
                // Configured purchase events are sent first, then the fixed af_purchase rich event
                // built below.
                var evnts = settings.events.FindAll(x => x is AppsFlyerPurchaseEvent && x.IsReady());
                TrackEvents(evnts);
                // af_quantity carries the product's total coin value rather than a count of items,
                // and af_revenue carries the price converted with ToString().
                var dic = new Dictionary<string, string>
                    {
                        {"af_content_id", purchaseName},
                        {"af_content_type", data.sourceId},
                        {"af_revenue", data.iapProduct.GetPrice().ToString()},
                        {"af_currency", data.iapProduct.GetCurrency()},
                        {"af_order_id", paymentId},
                        {"af_quantity", data.iapProduct.GetTotalCoinsValue().ToString()}
                    };
                AppsFlyer.trackRichEvent("af_purchase", dic);

                if (LogEnable)
                {
                    Debug.LogFormat(LOG_FORMAT_EVENT, "af_purchase");
                    foreach (var par in dic)
                    {
                        Debug.LogFormat(LOG_FORMAT_PARAM, par.Key.ToString(), par.Value.ToString());
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Tracks the event.
        /// </summary>
        /// <param name="appsFlyerEvent">Appsflyer event.</param>
        public void TrackEvent(AppsFlyerEvent appsFlyerEvent)
        {
            // A save-flagged event whose SaveId is already in persisted adjustData is skipped, so
            // such an event fires at most once across sessions. An event that is not save-flagged
            // fires on every qualifying call.
            if (appsFlyerEvent.ShouldBeSaved == true && StorageController.Instance.data.adjustData.IsEventTracked(appsFlyerEvent.SaveId))
            {
                return;
            }

            // An event with a null or empty Id sends nothing and is never recorded, so it is
            // checked again on the next call.
            if (!string.IsNullOrEmpty(appsFlyerEvent.Id))
            {
                AppsFlyer.trackRichEvent(appsFlyerEvent.Id, appsFlyerEvent.EventParameters);
                // The save id is recorded only after the SDK call, so an event without an Id never
                // marks itself as sent.
                if (appsFlyerEvent.ShouldBeSaved)
                {
                    StorageController.Instance.data.adjustData.AddEvent(appsFlyerEvent.SaveId);
                }
                if (LogEnable)
                {
                    Debug.LogFormat(LOG_FORMAT_EVENT, appsFlyerEvent.Id);
                    foreach (var par in appsFlyerEvent.EventParameters)
                    {
                        Debug.LogFormat(LOG_FORMAT_PARAM, par.Key.ToString(), par.Value.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Tracks the events.
        /// </summary>
        /// <param name="appsFlyerEvents">Appsflyer events.</param>
        public void TrackEvents(List<AppsFlyerEvent> appsFlyerEvents)
        {
            // Events are sent in list order, and each one passes the saved-event check on its own.
            for (var i = 0; i < appsFlyerEvents.Count; i++)
            {
                TrackEvent(appsFlyerEvents[i]);
            }
        }

        /// <summary>
        /// Sets the user id.
        /// </summary>
        /// <param name="accountId">Account id.</param>
        public void SetCustomerUserID(string accountId)
        {
            AppsFlyer.setCustomerUserID(accountId);
        }


        #region BankHandling

        /// <summary>
        /// Bank-open events are filtered by open type instead of a day or level condition.
        /// </summary>
        public void BankOpen(DTOBankOpen data)
        {
            var events = settings.events.FindAll(x =>
            {
                var bankOpenEvent = x as AppsFlyerBankPressEvent;
                // The event must be a bank press event and its allowedOpenTypes must contain
                // data.isAuto. For example, with allowedOpenTypes ["auto"] an open whose isAuto is
                // "auto" is sent and any other value is not.
                return bankOpenEvent != null && bankOpenEvent.IsReady() && bankOpenEvent.allowedOpenTypes.Contains(data.isAuto);
            });
            TrackEvents(events);
        }

        #endregion
        
        #region ISessionHandler

        public void SessionTime(int time)
        {
            var evnts = settings.events.FindAll(x => x is AppsFlyerSessionTimeEvent && x.IsReady());
            foreach (var evt in evnts)
            {
                // AddParameter ignores keys that already exist, so without this clear the Duration
                // from the first report would be sent forever. For example, time 120 replaces the
                // old value with Duration "120".
                evt.ClearParameters();
                evt.AddParameter("Duration", time.ToString());
            }

            TrackEvents(evnts);
        }

        #endregion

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

        /// <summary>
        /// BankOpen is the only bank callback that sends anything here.
        /// </summary>
        public void BankOpenMore(DTOBankOpenMore data)
        {
        }

        public void BankPurchase(DTOBankPurchase data)
        {
        }

        public void BankOfferShowUp(DTOOfferShowUp data)
        {
        }

        public void BankOfferPurchase(DTOOfferPurchase data)
        {
        }
    }
}
