/*
 * Base event asset that holds an id, UI links and runtime-only start, end, priority and state
 * flags. Timing works in whole seconds since the Unix epoch in UTC. An event counts as available
 * from StartDate up to, but not including, EndDate. StartEvent, UpdateEvent and EndEvent each run
 * Init first if it has not run yet, so they can be called in any order.
 */
using System;
using UnityEngine;
using Assets.Scripts.Cutscene;

namespace InGameEvents
{
    [CreateAssetMenu(menuName = "SpecialEvent/EventItem")]
    public class EventItem : Node
    {
        // ID of event, specified for logics
        public string id;
        // Name of UI Popup Window
        public string popupName;
        // Object for notification element
        public AssetBundleGameObject notificationObject;
        // Specify the anchor for the notification.
        public NotificationAnchor anchor;
        /// <summary>
        /// Raised from UpdateEvent through OnUpdateEventCall.
        /// </summary>
        public event Action OnUpdateEvent;

        public bool Inited
        {
            get { return m_Inited; }
            protected set { m_Inited = value; }
        }

        public bool Started
        {
            get { return m_Started; }
            protected set { m_Started = value; }
        }

        public int StartDate
        {
            get { return m_StartDate; }
            set { m_StartDate = value; }
        }

        public int EndDate
        {
            get { return m_EndDate; }
            set
            {
                m_EndDate = value;
                // Any value below -1 means no end: -5 is stored as int.MaxValue, while -1 and 0
                // are kept as given.
                if (m_EndDate < -1)
                {
                    m_EndDate = int.MaxValue;
                }
            }
        }

        public int Priority
        {
            get { return m_Priority; }
            set { m_Priority = value; }
        }

        /// <summary>
        /// These fields are not serialized with the asset, so dates and state have to be set at run
        /// time, for example by a Load method.
        /// </summary>
        [NonSerialized] private bool m_Inited;
        [NonSerialized] private bool m_Started;
        [NonSerialized] private int m_StartDate;
        [NonSerialized] private int m_EndDate;
        [NonSerialized] private int m_Priority;

        /// <summary>
        /// Unix epoch in UTC, used as the zero point for GetCurrentTime.
        /// </summary>
        private readonly DateTime UnixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public virtual void Init()
        {
            this.Inited = true;
        }

        protected void OnUpdateEventCall()
        {
            EventHelper.SafeCall(this.OnUpdateEvent);
        }

        #region Abstract methods

        public virtual void ShowNotificationItem()
        {
        }

        public virtual UIEventNotification GetNotificationElementPrefab()
        {
            // An empty asset name means no notification prefab is configured, so nothing is
            // loaded.
            if (string.IsNullOrEmpty(notificationObject.name))
            {
                return null;
            }

            var obj = notificationObject.GetSource();
            // Uses Unity's object truth test, so a missing or destroyed object returns null.
            if (obj)
            {
                return obj.GetComponent<UIEventNotification>();
            }

            return null;
        }

        public virtual UIPopupWindow GetSpecialEventPopup()
        {
            return null;
        }

        public virtual void ShowPopup()
        {
        }

        public virtual void StartEvent()
        {
            if (!this.Inited)
            {
                this.Init();
            }
            this.Started = true;
        }

        public virtual void UpdateEvent()
        {
            if (!this.Inited)
            {
                this.Init();
            }
            // Notifies OnUpdateEvent listeners on every update.
            this.OnUpdateEventCall();
        }

        public virtual void EndEvent()
        {
            if (!this.Inited)
            {
                this.Init();
            }
        }

        public virtual bool IsStarted()
        {
            return Started;
        }

        public virtual bool IsAvailable()
        {
            var currentTime = this.GetCurrentTime();
            // A half-open range: with StartDate 100 and EndDate 200, second 199 is available and
            // second 200 is not. The default EndDate of 0 means it is never available.
            return currentTime >= StartDate && currentTime < EndDate;
        }

        public virtual bool IsAvailableAndInited()
        {
            return Inited && IsAvailable();
        }

        public virtual bool IsTimedEvent()
        {
            // Only a positive end date counts as timed; 0 and -1 do not, but int.MaxValue does.
            return EndDate > 0;
        }

        public int GetSecondsLeft()
        {
            // Can be negative: with EndDate 1000 at second 1010, it returns -10.
            return this.EndDate - this.GetCurrentTime();
        }

        public virtual bool IsEventEnd()
        {
            // Strictly below zero, so at exactly EndDate the event is not yet ended, even though
            // IsAvailable already returns false.
            return this.GetSecondsLeft() < 0;
        }

        public virtual void NotificationTimerEnd()
        {
        }

        #endregion

        public virtual void Clear()
        {
            // Destroys this instance through Unity's Destroy.
            Destroy(this);
        }

        protected int GetCurrentTime()
        {
            // Truncates to whole seconds, which is the same unit as StartDate and EndDate.
            return (int)((DateTime.UtcNow - UnixStartDate).TotalSeconds);
        }
    }
}
