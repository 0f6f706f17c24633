/*
 * Defines the serializable payloads that are queued as tracker events, the trigger nodes whose
 * IsReady checks decide when an event fires, and the CyleTraAnalytics queue that persists and
 * posts event batches. Event params enter through AddEvent into one of three in-memory lists.
 * SaveEvents hands each non-empty list to the storage under its event-type key and then clears
 * that list. SendEvents reads stored request data back, maps each request path to an endpoint
 * through CyleTraConstants.GetUrl and posts it. Stored events for a path are removed only after a
 * response with an accepted status, so calls are expected in the order add, save, send.
 */
using Assets.Scripts.Cutscene;
using Backoffice;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace CyleTra
{
    /// <summary>
    /// Client record nested twice inside TrackerUserDTO; the owning constructor creates both
    /// instances, so a fresh user payload never carries a null client object.
    /// </summary>
    [Serializable]
    public class TrackerClientDTO
    {
        public int i;
        public string v;
        public string n;
        public string a;
        public string ua;
    }

    [Serializable]
    public class TrackerDepositEventParams : TrackerEventParams
    {
        public TrackerUserDTO u;
        public TrackerUserDepositDTO[] d;
        public int r;
        public long ot;

        /// <summary>
        /// Starts with a non-null user object and an empty deposit array, so callers can fill
        /// fields and serialization sees an empty array rather than a missing reference.
        /// </summary>
        public TrackerDepositEventParams()
        {
            u = new TrackerUserDTO();
            d = new TrackerUserDepositDTO[0];
        }
    }

    [Serializable]
    public abstract class TrackerEventParams
    {
    }

    [Serializable]
    public class TrackerFBDeviceDTO
    {
        public string os;
        public string hardware;
    }

    /// <summary>
    /// Sign-in payload; it is queued by the matching AddEvent overload and saved under the SIGNEDIN
    /// key, which later routes it to the session endpoints.
    /// </summary>
    [Serializable]
    public class TrackerSignInEventParams : TrackerEventParams
    {
        public TrackerUserDTO u;
        public TrackerUserDepositDTO[] d;
        public string l;
        public string lp;
        public string r;
        public long ot;

        public TrackerSignInEventParams()
        {
            u = new TrackerUserDTO();
            d = new TrackerUserDepositDTO[0];
        }
    }

    /// <summary>
    /// Update payload; it is saved under the UPDATE key and routed to the event endpoints by
    /// GetUrl.
    /// </summary>
    [Serializable]
    public class TrackerUpdateEventParams : TrackerEventParams
    {
        public TrackerUserDTO u;
        public TrackerUserDepositDTO[] d;
        public int r;
        public long ot;

        public TrackerUpdateEventParams()
        {
            u = new TrackerUserDTO();
            d = new TrackerUserDepositDTO[0];
        }
    }

    [Serializable]
    public class TrackerUserDepositDTO
    {
        public long d;
        public string c;
        public float v;
        public float g;
        public string i;
        public string ii;
        /// <summary>
        /// Copies all six fields one to one from the validation response's deposit record into a
        /// new tracker object, with no conversion or validation; a null deposit argument would
        /// throw on the first field read.
        /// </summary>
        public static TrackerUserDepositDTO ParseDepositDTO(ValidationResponse.ValidationData.DepositDTO deposit)
        {
            return new TrackerUserDepositDTO()
            {
                d = deposit.d,
                c = deposit.c,
                v= deposit.v,
                g= deposit.g,
                i = deposit.i,
                ii = deposit.ii
            };
        }
    }

    [Serializable]
    public class TrackerUserDTO
    {
        public string u;
        public int a;
        public int n;
        public int t;
        public long d;
        public string s;
        public string j;
        public bool b;
        public long r;
        public long v;
        public long v2;
        public string ip;
        public bool ae;
        public string f;
        public int l;
        public int w;
        public int c;
        public string o;
        public string m;
        public int gm;
        public int[] ar;
        public string x;
        public string tpi;
        public TrackerFBDeviceDTO[] de;
        public string bn;
        public string bv;
        public string os;
        public TrackerClientDTO ci;
        public TrackerClientDTO pci;

        /// <summary>
        /// Pre-creates the device array as empty and both client objects, so a new user payload has
        /// no null references in these nested members.
        /// </summary>
        public TrackerUserDTO()
        {
            de = new TrackerFBDeviceDTO[0]; ci = new TrackerClientDTO();
            pci = new TrackerClientDTO();
        }
    }
}

namespace CyleTra
{
    /// <summary>
    /// Trigger with no condition: IsReady returns true whenever it is asked.
    /// </summary>
    public class TrackerBankPopupEvent : TrackerEvent
    {
        public TrackerBankPopupEvent()
        {
        }

        public override bool IsReady()
        {
            return true;
        }
    }
}

namespace CyleTra
{
    /// <summary>
    /// Base for trigger nodes; subclasses decide through IsReady whether the event may fire, and
    /// every instance starts with shouldBeSaved set to true unless changed.
    /// </summary>
    public abstract class TrackerEvent : Node
    {
        public int reason;
        public string eventName;
        public string iosToken;
        public string androidToken;
        public string fbToken;

        public abstract bool IsReady();
        public bool shouldBeSaved = true;
    }
}

namespace CyleTra
{
    public class TrackerLevelEvent : TrackerEvent
    {
        public LevelCondition level;

        public TrackerLevelEvent()
        {
        }

        /// <summary>
        /// Ready only when the configured level condition matches the current match-3 type, key and
        /// level id read from the analytics controller singleton at call time, so the result
        /// changes as the player moves between levels.
        /// </summary>
        public override bool IsReady()
        {
            return level.IsEqual(MonoSingleton<Match3AnalyiticsController>.Instance.match3Type,
                MonoSingleton<Match3AnalyiticsController>.Instance.match3Key,
                MonoSingleton<Match3AnalyiticsController>.Instance.levelId);
        }
    }
}

namespace CyleTra
{
    public class TrackerLevelOnRegDayEvent : TrackerLevelEvent
    {
        public int minDay;
        public int regDay;

        public TrackerLevelOnRegDayEvent()
        {
        }

        /// <summary>
        /// Combines the level match from the base class with a registration-day window based on the
        /// stored first entry time.
        /// </summary>
        public override bool IsReady()
        {
            var firstEntryTime = 0;
            MonoSingleton<AnalyticsController>.Instance.Call<CyleTraController>(
                x =>
                {
                    // Call only assigns firstEntryTime if the controller is reached; otherwise it
                    // stays 0 and that value is passed to the day check.
                    firstEntryTime = x.data.firstEntryTime;
                });

            // The && short-circuits, so the day window is checked only when the level already
            // matches; the lookup above runs either way.
            return base.IsReady() && DateTimeUtils.IsTimeBetweenDays(firstEntryTime, minDay, regDay);
        }
    }
}

namespace CyleTra
{
    /// <summary>
    /// Trigger with no condition: IsReady always returns true.
    /// </summary>
    public class TrackerRegistrationEvent : TrackerEvent
    {
        public TrackerRegistrationEvent()
        {
        }

        public override bool IsReady()
        {
            return true;
        }
    }
}

namespace CyleTra
{
    public class TrackerSessionOnRegDayEvent : TrackerSessionEvent
    {
        public int minDay;
        public int regDay;

        public TrackerSessionOnRegDayEvent()
        {
        }

        /// <summary>
        /// Same registration-day check as the level variant, but it is layered on the session
        /// trigger's own readiness instead of a level match.
        /// </summary>
        public override bool IsReady()
        {
            var firstEntryTime = 0;
            MonoSingleton<AnalyticsController>.Instance.Call<CyleTraController>(
                x =>
                {
                    // If the controller is not reached, firstEntryTime keeps its initial 0 and
                    // that value goes into the day window check.
                    firstEntryTime = x.data.firstEntryTime;
                });

            return base.IsReady() && DateTimeUtils.IsTimeBetweenDays(firstEntryTime, minDay, regDay);
        }
    }
}

namespace CyleTra
{
    public class TrackerTutorialCompletedEvent : TrackerEvent
    {
        public string tutorialKey;

        public TrackerTutorialCompletedEvent()
        {
        }

        /// <summary>
        /// Ready once the stored first-time-experience data reports the tutorial with this key as
        /// completed; the check reads storage on every call.
        /// </summary>
        public override bool IsReady()
        {
            return MonoSingleton<Assets.Scripts.Core.StorageController>.Instance.data.fueData.IsFueCompleted(tutorialKey);
        }
    }
}

namespace CyleTra
{
    using RequestData = Backoffice.RequestData;
    /// <summary>
    /// Wrapper that gives a generic list a serializable field; the constructor copies the list it
    /// is given, so later changes to the source list do not affect the wrapper.
    /// </summary>
    [Serializable]
    public class SaveList<T>
    {
        public List<T> list = new List<T>();

        public SaveList(List<T> list)
        {
            this.list = new List<T>(list);
        }
    }

    /// <summary>
    /// Holds events in memory per type until SaveEvents moves them to storage; sending always reads
    /// from storage, never from these lists.
    /// </summary>
    public class CyleTraAnalytics
    {
        private bool logEnabled;
        private ICyleTraStorage storage;
        private List<TrackerSignInEventParams> signinEvents;
        private List<TrackerUpdateEventParams> updateEvents;
        private List<TrackerDepositEventParams> depositEvents;
        private CyleTraSender sender;

        /// <summary>
        /// Storage is created and initialised with its directory before any list exists, so every
        /// later call to save, read or send has a ready store.
        /// </summary>
        public CyleTraAnalytics()
        {
            storage = new CyleTraMobileStorage();
            storage.Init(CyleTraConstants.DIRECTORY_PATH);
            signinEvents = new List<TrackerSignInEventParams>();
            updateEvents = new List<TrackerUpdateEventParams>();
            depositEvents = new List<TrackerDepositEventParams>();
            sender = new CyleTraSender();
        }

        /// <summary>
        /// Pass-through to the storage flag; it changes how the storage writes from the next call
        /// on.
        /// </summary>
        public bool IsEncrypt
        {
            get { return storage.IsEncrypt; }
            set { storage.IsEncrypt = value; }
        }

        public bool LogEnabled
        {
            get { return logEnabled; }
            set { logEnabled = value; }
        }

        public bool IsTest { get; set; }

        /// <summary>
        /// Queues the event; when logging is on, the same payload is also written to the storage
        /// log as JSON right away.
        /// </summary>
        public void AddEvent(TrackerSignInEventParams eventParams)
        {
            signinEvents.Add(eventParams);
            if (LogEnabled)
            {
                storage.SaveLog(JsonUtility.ToJson(eventParams));
            }
        }

        public void AddEvent(TrackerUpdateEventParams eventParams)
        {
            updateEvents.Add(eventParams);
            if (LogEnabled)
            {
                storage.SaveLog(JsonUtility.ToJson(eventParams));
            }
        }

        public void AddEvent(TrackerDepositEventParams eventParams)
        {
            depositEvents.Add(eventParams);
            if (LogEnabled)
            {
                storage.SaveLog(JsonUtility.ToJson(eventParams));
            }
        }

        /// <summary>
        /// Each list is handed to storage under its own key and then cleared, so a second call with
        /// no new events writes nothing. Up to three save calls can receive the same callback.
        /// </summary>
        public void SaveEvents(Action callback = null)
        {
            if (signinEvents.Count > 0)
            {
                storage.SaveEvents(signinEvents, CyleTraConstants.SIGNEDIN, callback);
                signinEvents.Clear();
            }

            if (updateEvents.Count > 0)
            {
                storage.SaveEvents(updateEvents, CyleTraConstants.UPDATE, callback);
                updateEvents.Clear();
            }

            if (depositEvents.Count > 0)
            {
                storage.SaveEvents(depositEvents, CyleTraConstants.DEPOSIT, callback);
                depositEvents.Clear();
            }
        }

        /// <summary>
        /// Returns whatever deferred save actions the storage reports, without running them.
        /// </summary>
        public List<Action> GetSaveActions()
        {
            return storage.GetSaveActions();
        }

        public void ReadEvents()
        {
            storage.ReadEvents();
        }

        /// <summary>
        /// Runs only when IsTest is set, and even then only posts: it never removes stored events,
        /// so the same batches stay queued for SendEvents.
        /// </summary>
        public void SendEventsToTest()
        {
            List<RequestData> list = storage.GetSendData();
            if (IsTest)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    RequestData request = list[i];
                    // Always asks for the test URL with extended logs; for a deposit path this
                    // selects the bulk deposit logs endpoint.
                    string url = CyleTraConstants.GetUrl(request.path, true, true);
                    if (!string.IsNullOrEmpty(url))
                    {
                        string data = request.postData;
                        // The lambda picks the BulkResponce overload of LogResponce, which throws
                        // on UNKNOWN_ERROR instead of only logging.
                        sender.Post<CyleTraSender.BulkResponce>(url, data, IsTest, responce => LogResponce(responce));
                    }
                }
            }
        }

        /// <summary>
        /// Posts every stored batch whose path maps to a known endpoint; paths that map to an empty
        /// URL are skipped and stay in storage.
        /// </summary>
        public void SendEvents(Action<CyleTraSender.Responce> callback = null)
        {
            List<RequestData> list = storage.GetSendData();
            for (int i = 0; i < list.Count; i++)
            {
                RequestData request = list[i];
                string url = CyleTraConstants.GetUrl(request.path, IsTest);
                if (!string.IsNullOrEmpty(url))
                {
                    string data = request.postData;
                    sender.Post<CyleTraSender.Responce>(
                        url,
                        data,
                        IsTest,
                        responce =>
                        {
                            // OK, NOT_JSON and UNKNOWN_ERROR all end with the batch removed from
                            // storage; any other status keeps it for the next send.
                            if (responce.Status == CyleTraSender.Status.OK ||
                                responce.Status == CyleTraSender.Status.NOT_JSON ||
                                responce.Status == CyleTraSender.Status.UNKNOWN_ERROR)
                            {
                                if (ResourceManager.GetGeneralSettings().DebugMode)
                                {
                                    UnityEngine.Debug.Log(request.path);
                                }

                                storage.RemoveEvents(request.path);
                            }

                            LogResponce(responce);

                            // Runs for every response, whatever its status, after storage removal
                            // and logging.
                            callback?.Invoke(responce);
                        });
                }
            }
        }

        private void LogResponce(CyleTraSender.Responce responce)
        {
            if (responce.Status == CyleTraSender.Status.UNKNOWN_ERROR)
            {
                // An UNKNOWN_ERROR is logged as an error without throwing, so the response
                // callback continues and the caller's callback is still invoked for that batch.
                UnityEngine.Debug.LogError("Bad responce: " + responce.Status + " Code: " + (long)responce.Status + " Message: " + responce.Message);
            }
            else
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    UnityEngine.Debug.Log("TRACKER RESPONCE:  " + responce.Message + " Status: " + (responce.Status));
                }
            }
        }

        /// <summary>
        /// For a non-error bulk reply, each data item becomes a JSON-like block with its
        /// acknowledged flag, timestamp, errors and warnings, one per line; the joined text is
        /// logged with no debug-mode check.
        /// </summary>
        private void LogResponce(CyleTraSender.BulkResponce responce)
        {
            if (responce.Status == CyleTraSender.Status.UNKNOWN_ERROR)
            {
                throw new Exception("Bad responce: " + responce.Status + " Code: " + (long)responce.Status + " Message: " + responce.Message);
            }
            else
            {
                StringBuilder data = new StringBuilder();
                for (int i = 0; i < responce.Data.Count; i++)
                {
                    CyleTraSender.BulkResponce.ResponceList.ResponceData item = responce.Data[i];
                    data.AppendLine("{\n\"acknowledged\": " + item.Acknowledged + ",");
                    data.AppendLine("\"timestamp\": " + item.Timestamp + ",");
                    data.AppendLine("\"errors\": [");
                    for (int j = 0; j < item.Errors.Length; j++)
                    {
                        data.AppendLine(item.Errors[j]);
                    }
                    data.AppendLine("],");
                    data.AppendLine("\"warnings\": [");
                    for (int j = 0; j < item.Warnings.Length; j++)
                    {
                        data.AppendLine(item.Warnings[j]);
                    }
                    data.AppendLine("]}");
                }
                UnityEngine.Debug.Log("TRACKER RESPONCE: " + data + " Status: " + (responce.Status));
            }
        }
    }

    public class CyleTraConstants
    {
        public const string DIRECTORY_PATH = "trackerBraredex";
        public const string SESSIONS_HISTORY_KEY = "TrackerBraredexSessionHistoryKey";
        public const string SESSIONS_HISTORY_EVENT_ORDER = "TrackerBraredexSessionHistoryEventOrder";
        public const string POST = "POST";
        public const string USER_SIGNED_IN_URL = "https://tracker.example/tracker/api/user/session";
        public const string USER_UPDATED_URL = "https://tracker.example/tracker/api/user/event";
        public const string USER_DEPOSIT_URL = "https://tracker.example/tracker/api/user/deposit";
        public const string USER_SIGNED_IN_BULK_URL = "https://tracker.example/tracker/api/user/bulk/session";
        public const string USER_UPDATED_BULK_URL = "https://tracker.example/tracker/api/user/bulk/event";
        public const string USER_DEPOSIT_BULK_URL = "https://tracker.example/tracker/api/user/bulk/deposit";
        public const string TEST_USER_SIGNED_IN_URL = "https://int-tracker.example/api/user/session";
        public const string TEST_USER_UPDATED_URL = "https://int-tracker.example/api/user/event";
        public const string TEST_USER_DEPOSIT_URL = "https://int-tracker.example/api/user/deposit";
        public const string TEST_USER_SIGNED_IN_BULK_URL = "https://int-tracker.example/api/user/bulk/session";
        public const string TEST_USER_UPDATED_BULK_URL = "https://int-tracker.example/api/user/bulk/event";
        public const string TEST_USER_DEPOSIT_BULK_URL = "https://int-tracker.example/api/user/bulk/deposit";
        public const string TEST_USER_SIGNED_IN_URL_LOGS = "https://mbi-tracker.example/api/testtracker/session";
        public const string TEST_USER_UPDATED_URL_LOGS = "https://mbi-tracker.example/api/testtracker/event";
        public const string TEST_USER_DEPOSIT_URL_LOGS = "https://mbi-tracker.example/api/testtracker/deposit";
        public const string TEST_USER_SIGNED_IN_BULK_URL_LOGS = "https://mbi-tracker.example/api/testtracker/bulk/session";
        public const string TEST_USER_UPDATED_BULK_URL_LOGS = "https://mbi-tracker.example/api/testtracker/bulk/event";
        public const string TEST_USER_DEPOSIT_BULK_URL_LOGS = "https://mbi-tracker.example/api/testtracker/bulk/deposit";
        public const string DEPOSIT = "event_deposit";
        public const string SIGNEDIN = "event_signin";
        public const string UPDATE = "event_update";
        public const string ACCEPT_HEADER = "Accept";
        public const string ACCEPT_VALUE = "application/json, text/plain, */*";
        public const string CONTENT_TYPE_HEADER = "Content-type";
        public const string CONTENT_TYPE_VALUE = "application/json";
        public const int APP_ID = 121;

        /// <summary>
        /// Checks for the deposit key first, then sign-in, then update, so a path that contains
        /// more than one key maps to the first match. For example, a path containing event_deposit
        /// with isTest false yields the production bulk deposit URL. With isTest true and
        /// extendedLogs true, it yields the test logs variant, and extendedLogs is ignored when
        /// isTest is false. An unmatched path returns an empty string, which both send loops skip.
        /// </summary>
        public static string GetUrl(string path, bool isTest = true, bool extendedLogs = false)
        {
            if (path.Contains(DEPOSIT))
            {
                return isTest ? (extendedLogs ? TEST_USER_DEPOSIT_BULK_URL_LOGS : TEST_USER_DEPOSIT_BULK_URL) : USER_DEPOSIT_BULK_URL;
            }
            else if (path.Contains(SIGNEDIN))
            {
                return isTest ? (extendedLogs ? TEST_USER_SIGNED_IN_BULK_URL_LOGS : TEST_USER_SIGNED_IN_BULK_URL) : USER_SIGNED_IN_BULK_URL;
            }
            else if (path.Contains(UPDATE))
            {
                return isTest ? (extendedLogs ? TEST_USER_UPDATED_BULK_URL_LOGS : TEST_USER_UPDATED_BULK_URL) : USER_UPDATED_BULK_URL;
            }
            else return string.Empty;
        }

        public static int GetNetworkID
        {
            get { return 3; }
        }
    }
}
