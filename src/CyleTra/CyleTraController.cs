using System;
using System.Collections.Generic;
using UnityEngine;

namespace CyleTra
{
    public class CyleTraController : MonoBehaviour, IBaseAnalyticsHandler, IAdsHandler, IBusinessHandler, IEnterHandler, ITutorialHandler, IIAPHandler, ILevelHandler, ITrackerDataHandler, IAnalyticsHandler
    {
        public TrackerData.STracker data = new TrackerData.STracker();
        public string Ip;

        public Business.BusinessItem lastBusinessItem = null;

        public bool AccountCreated { get; set; }

        public bool LogEnable
        {
            get { return analytics.LogEnabled; }
            set { analytics.LogEnabled = value; }
        }

        public bool IsNewUser { get; set; }

        private CyleTraSettings settings;
        public CyleTraAnalytics analytics;

        private float m_Time;

        #region MAIN_CLASS_AREA
        private void Awake()
        {
            MonoSingleton<AnalyticsController>.Instance.AddHandler(this);
        }
        #endregion

        #region ANALYTICS
        public void OnStart()
        {
            settings = ResourceManager.GetAnalyticsSettings().cyleTraSettings;
            analytics = new CyleTraAnalytics();
            analytics.IsTest = !ResourceManager.GetGeneralSettings().IsProductionBuild();
            analytics.LogEnabled = ResourceManager.GetGeneralSettings().DebugMode;

            GameServer.Instance.OnLogin += (x) =>
            {
                if (x.Status == GameServerResponseStatus.Ok&&x.data!=null)
                {
                    IsNewUser = x.data.isNewUser;
                    Ip = x.data.ip;
                }
            };

            GameServer.Instance.OnValidationResponce += (x) =>
            {
                if (x.Status == GameServerResponseStatus.Ok && x.data != null)
                {
                    var param = GetDepositParams(x);
                    analytics.AddEvent(param);
                }
            };

            FacebookActions.OnUserInfoReady += (FacebookActions.UserInfo user) =>
            {
                var param = GetSignInParams();
                analytics.AddEvent(param);
            };

            MonoSingleton<SceneLoader>.Instance.OnSceneChanged +=OnSceneChanged;
            
            ReadAndSendEvents();

            LogEnable = PlayerPrefs.GetInt("BraredexLogs") == 1;
        }

        public void SetData(TrackerData.STracker data)
        {
            this.data = data;

        }

        public void OnPause(bool pause)
        {
            if (!string.IsNullOrEmpty(Ip))
                data.ip = Ip;

            data.pci = new TrackerClientDTO
            {
                a = AppUtils.GetAdvertisingId(),
                v = AppUtils.GetMobileOSVersion(),
                i = CyleTraConstants.GetNetworkID,
                n = AppUtils.GetDeviceModel()
            };

            if (pause)
            {
                analytics.SaveEvents();
            }
        }

        public void OnUpdate()
        {
            if (analytics == null)
                return;

            var list = analytics.GetSaveActions();
            for (int i=0;i< list.Count;i++)
            {
                if (i < list.Count)
                {
                    var action = list[i];
                    list.RemoveAt(i);
                    action.SafeCall();
                }
            }

            m_Time += Time.deltaTime;

            if (m_Time >= settings.UpdateTime)
            {
                analytics.SaveEvents(ReadAndSendEvents);
                m_Time=0;
            }
        }

        public void OnQuit()
        {
            if (!string.IsNullOrEmpty(Ip))
                data.ip = Ip;

            data.pci = new TrackerClientDTO
            {
                a = AppUtils.GetAdvertisingId(),
                v = AppUtils.GetMobileOSVersion(),
                i = CyleTraConstants.GetNetworkID,
                n = AppUtils.GetDeviceModel()
            };

            analytics.SaveEvents();
        }

        public void OnSceneChanged(string scene0, string scene1)
        {
            analytics.SaveEvents(ReadAndSendEvents);
        }

        private void ReadAndSendEvents()
        {
            if (GameServer.Instance.IsOnline())
            {
                analytics.ReadEvents();
                if (analytics.LogEnabled && analytics.IsTest)
                    analytics.SendEventsToTest();

                analytics.SendEvents();
            }
        }

        public void Login()
        {
            var param = GetSignInParams();
            analytics.AddEvent(param);

            var tracklist = settings.events.FindAll(x => x is TrackerSessionEvent);
            TrackEvents(tracklist);

            var tracklist1 = settings.events.FindAll(x => x is TrackerDayEvent);
            TrackEvents(tracklist1);
        }

        protected TrackerUserDTO GetUserDTO()
        {
            var user = new TrackerUserDTO();
            user.a = 121;
            user.u = GameServer.Instance.GetActualId;

            long lid = 0;
            long.TryParse(GameServer.Instance.GetActualId, out lid);
            user.d = lid;

            user.s = GameServer.Instance.CurrentUserAccountData.FBUserId;
            user.v = DateTimeUtils.GetCurrentTimeInMs();
            user.v2 = GlobalStorageController.Instance.LocalStorage.GetLastSaveDate();
            user.r = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.adjustData.adjustStats.firstEntryTime * 1000;
            user.l = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.Match3Level;
            user.gm = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData.Coins;
            user.ae = GameServer.Instance.IsOnline();

            if (FacebookActions.User != null)
            {
                user.ar = new int[] { FacebookActions.User.Age };
                user.m = FacebookActions.User.Email;
                user.j = FacebookActions.GetFBInviterId();
                user.f = FacebookActions.User.FullName;
                user.x = FacebookActions.User.Gender;
            }

#if UNITY_IOS
            user.os = "ios";
#else
            user.os = "android";
#endif
            user.n = 30;

            user.o = Language.CurrentLanguage().ToString().ToLower();

            user.ci.a = AppUtils.GetAdvertisingId();
            user.ci.v = AppUtils.GetMobileOSVersion();
            user.ci.i = CyleTraConstants.GetNetworkID;
            user.ci.n = AppUtils.GetDeviceModel();

            user.pci = data.pci;
            user.ip = string.IsNullOrEmpty(Ip) ? data.ip : Ip;

            return user;
        }

        public TrackerSignInEventParams GetSignInParams()
        {
            var param = new TrackerSignInEventParams();
            param.u = GetUserDTO();
            param.l = "AID=" + AppUtils.GetAdvertisingId();
            param.r = AppUtils.GetInstallReferrer();
            param.ot = DateTimeUtils.GetCurrentTimeInMs();

            return param;
        }

        public static TrackerDepositEventParams depositParams = new TrackerDepositEventParams();

        public TrackerUpdateEventParams GetUpdateParams(int reason)
        {
            var param = new TrackerUpdateEventParams();
            param.u = GetUserDTO();
            param.r = reason;
            param.ot = DateTimeUtils.GetCurrentTimeInMs();

            return param;
        }

        public TrackerDepositEventParams GetDepositParams(ValidationResponse responce)
        {
            var param = new TrackerDepositEventParams();
            param.u = GetUserDTO();

            if (responce.Status == GameServerResponseStatus.Ok && responce.data.deposits != null)
            {
                param.d = new TrackerUserDepositDTO[responce.data.deposits.Length];
                for (int i = 0; i < responce.data.deposits.Length; i++)
                {
                    param.d[i] = TrackerUserDepositDTO.ParseDepositDTO(responce.data.deposits[i]);
                }
            }

            param.r = 2;
            param.ot = DateTimeUtils.GetCurrentTimeInMs();

            return param;
        }
        #endregion

        #region SENT_GAME_EVENTS
        public void Registration()
        {
            if (IsNewUser)
            {
                var track = settings.events.FindAll(x => x is TrackerRegistrationEvent);
                TrackEvents(track);
            }
        }

        public void BusinessUse(DTOBusiness data)
        {
            lastBusinessItem = data.businessItem;
            var track = settings.events.FindAll(x => x is TrackerUseBusinessEvent);
            TrackEvents(track);
            lastBusinessItem = null;
        }

        public void LevelComplete(DTOLevel data)
        {
            if (data.completed)
            {
                var track = settings.events.FindAll(x => x is TrackerLevelEvent);
                TrackEvents(track);
            }
        }

        public void ResultTransaction(DTOBuyIap data, TXN_RESULT result, string purchaseName, string paymentId, bool test = false)
        {
            if (result == TXN_RESULT.Authorized && !test)
            {
                var track = settings.events.FindAll(x => x is TrackerPurchaseEvent);
                TrackEvents(track);
            }
        }

        public void Ad(DTOAd data)
        {
            var track = settings.events.FindAll(x => x is TrackerAdsEvent);
            TrackEvents(track);
        }

        public void TutorialComplete(string currentFUE)
        {
            var track = settings.events.FindAll(x => x is TrackerTutorialCompletedEvent);
            TrackEvents(track);
        }

        public void ConnectToFacebook(int levelId)
        {
            var track = settings.events.FindAll(x => x is TrackerFacebookLoginEvent);
            TrackEvents(track);
        }

        public void TrackBankPopupEvents()
        {
            var track = settings.events.FindAll(x => x is TrackerBankPopupEvent);
            TrackEvents(track);
        }

        private void TrackEvents<T>(List<T> events) where T : TrackerEvent
        {
            for (int i = 0; i < events.Count; i++)
            {
                var tracker = events[i];
                if (tracker.IsReady())
                    TrackEvent(tracker);
            }
        }

        public void TrackEvent(TrackerEvent trackEvent)
        {
            var adjustTrack = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.adjustData;
            if (!trackEvent.shouldBeSaved && adjustTrack.IsEventTracked(trackEvent.eventName))
                adjustTrack.RemoveEvent(trackEvent.eventName);

            if (!adjustTrack.IsEventTracked(trackEvent.eventName))
            {
                if (!string.IsNullOrEmpty(trackEvent.iosToken) || !string.IsNullOrEmpty(trackEvent.androidToken))
                    TrackAdjustEvent(trackEvent.androidToken, trackEvent.iosToken);

                if (trackEvent.reason != -1)
                    TrackTrackerEvent(trackEvent.reason);

                if (trackEvent.shouldBeSaved)
                    adjustTrack.AddEvent(trackEvent.eventName);

                if (!string.IsNullOrEmpty(trackEvent.fbToken))
                    TrackFBEvent(trackEvent.fbToken);
            }
        }

        private void TrackFBEvent(string fbToken)
        {
            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
            eventParameters.Add("fb_level", MonoSingleton<GameController>.Instance.GetMatch3Level());

            Facebook.Unity.FB.LogAppEvent(fbToken, null, eventParameters);

            if (analytics.LogEnabled)
                Debug.Log("TRACK FB event: " + fbToken);
        }

        private void TrackAdjustEvent(string androidToken = "", string iosToken = "")
        {
            string adjustToken = string.Empty;

#if UNITY_IOS
            adjustToken = iosToken;
#elif UNITY_ANDROID
            adjustToken = androidToken;
#endif
            com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent(adjustToken);

            com.adjust.sdk.Adjust.addSessionPartnerParameter("id", GameServer.Instance.GetActualId);
            com.adjust.sdk.Adjust.trackEvent(adjustEvent);

            if (analytics.LogEnabled)
                Debug.Log("TRACK ADJUST event: " + adjustToken);
        }

        private void TrackTrackerEvent(int reason)
        {
            var param = GetUpdateParams(reason);
            analytics.AddEvent(param);
        }
        #endregion

        #region SENT_ANALYTICS_EVENTS
        public void BusinessBuild(DTOBusiness data)
        {
        }

        public void BusinessBuy(DTOBusiness data)
        {
        }

        public void BusinessUnlock(DTOBusiness data)
        {
        }

        public void BusinessRemove(DTOBusiness data)
        {
        }

        public void BusinessUpgrade(DTOBusiness data)
        {
        }

        public void AccountEntered()
        {
        }

        public void SetPushToken(string token)
        {
        }

        public void Connect()
        {
        }

        public void Disconnect()
        {
        }

        public void DisconnectFacebook(int levelId)
        {
        }

        public void UserProfile(string id, int social_type_id = 1)
        {
        }

        public void Unsync(DTOUnsync data)
        {
        }

        public void DailyBonus(DTODailyBonus data)
        {
        }

        public void Balance(DTOBalance data)
        {
        }

        public void TutorialSequence(string tutorialStepID)
        {
        }

        public void TutorialSequenceInt(string key)
        {
        }

        public void DepositTrigger(IAPProduct iapProduct, string triggerType, int triggerTypeId, string player_location)
        {
        }

        public void SendTransaction(IAPProduct iapProduct)
        {
        }

        public void SpecialOfferPurchase(GameSpecialOffer gameSpecialOffer)
        {
        }

        public void SendDeviceInfo(AnalyticsUtils.DeviceInfo info)
        {
        }

        public void LevelOpened(DTOLevel data)
        {
        }

        public void LevelLoaded(DTOLevel data)
        {
        }

        public void LevelAbort()
        {
        }

        public void LevelSet(DTOLevel data)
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
