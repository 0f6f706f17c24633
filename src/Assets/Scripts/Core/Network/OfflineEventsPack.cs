/*
 * Groups offline events for upload. The pack collects events under a session ID and marks them
 * with a status as they are sent. After a send, it either returns Sent events to Waiting or
 * removes them. It also answers session authorization for the request. OfflineEventsPackDTO wraps
 * a list of events with the send time, the backoffice version and the build number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Assets.Scripts.Core.Network
{
    [DataContract]
    public class OfflineEventsPackDTO
    {
        [DataMember(Name = "actions")] public List<GameServerOfflineEvent> actions;
        [DataMember(Name = "time")] public long time;
        [DataMember(Name = "version")] public int version;
        [DataMember(Name = "build_version")] public int build_version;

        /// <summary>
        /// time is stamped when the DTO is built, not when the events happened; each event keeps
        /// its own time.
        /// </summary>
        public OfflineEventsPackDTO(List<GameServerOfflineEvent> list)
        {
            actions = list;
            time = DateTimeUtils.GetCurrentTimeInMs();
            // Copies ConstantsNetwork.BACKOFFICE_VERSION (3).
            version = ConstantsNetwork.BACKOFFICE_VERSION;
            build_version = ResourceManager.GetGeneralSettings().GetBuildNumber();
        }
    }

    [Serializable]
    [DataContract]
    public class GameServerOfflineEventsPack : IGameServerCredentials
    {
        [DataMember(Name = "sid")] private string _sessionId;
        /// <summary>
        /// Initialized here, so AddEvent and IsEmpty work on a pack made by either constructor.
        /// </summary>
        [DataMember(Name = "list")] private List<GameServerOfflineEvent> _list = new List<GameServerOfflineEvent>();

        public GameServerOfflineEventsPack()
        {
        }

        public GameServerOfflineEventsPack(string sessionId)
        {
            _sessionId = sessionId;
        } 

        public string SessionId
        {
            get
            {
                return _sessionId;
            }
            set
            {
                _sessionId = value;
            }
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes by callers affect the pack.
        /// </summary>
        public List<GameServerOfflineEvent> List
        {
            get
            {
                return _list;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return _list.Count == 0;
            }
        }

        public void AddEvent(GameServerOfflineEventType type, bool isOnlineEvent, long customTime = 0, Dictionary<string, object> rest = null)
        {
            var evt = new GameServerOfflineEvent(type, isOnlineEvent, customTime, rest);
            _list.Add(evt);
        }

        /// <summary>
        /// Sets Sent events back to Waiting so they count as unsent again. Events with any other
        /// status are left alone.
        /// </summary>
        public void ResetSentEvents()
        {
            _list.ForEach(x =>
            {
                if (x.Status == GameServerOfflineEventStatus.Sent)
                {
                    x.Status = GameServerOfflineEventStatus.Waiting;
                }
            });
        }

        /// <summary>
        /// Drops only events whose status is Sent; Waiting and other events stay in the pack.
        /// </summary>
        public void RemoveSentEvents()
        {
            _list.RemoveAll(x => x.Status == GameServerOfflineEventStatus.Sent);
        }

        #region IGameServerCredentials

        public bool IsAuthorized(GameServerAuthType authType)
        {
            if (authType == GameServerAuthType.Session)
            {
                // Authorized only when the session ID is non-empty and is not the literal
                // "UNAUTH".
                return !(string.IsNullOrEmpty(_sessionId) || "UNAUTH".Equals(_sessionId));
            }

            // Only session auth is supported; any other auth type throws in both methods.
            throw new NotImplementedException("Auth not implemented");
        }

        public string GetAuthorizationString(GameServerAuthType authType)
        {
            if (authType == GameServerAuthType.Session)
            {
                // Gives "Session " followed by the ID; an empty ID still yields "Session ".
                return "Session " + _sessionId;
            }

            throw new NotImplementedException("Auth not implemented");
        }

        #endregion
    } 
}
