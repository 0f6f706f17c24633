/*
 * Keeps the list of event items built from stored state, the offline events in the settings and
 * the server's event list, and drives their lifecycle. Init stores the settings, loads saved
 * items, merges the offline events, starts the available ones, and then asks the server, whose
 * reply is merged, started and updated. Every merge re-sorts the list by descending priority.
 * Clear sets a flag so the next Restart runs Init again, and a long enough pause re-requests the
 * server list. After each start or update pass, the main scene's notifications are brought in line
 * with which events are live.
 */
using System.Collections.Generic;
using System.Linq;
using InGameEvents.Network;
using InGameEvents.Storage;
using UnityEngine;

namespace InGameEvents
{
    [System.Serializable]
    public class EventController
    {
        /// <summary>
        /// Set by Init; Load, AddEvent, OnPause and Restart all read it, so Init must run before
        /// any of them.
        /// </summary>
        protected SpecialEventSettings m_Settings;
        /// <summary>
        /// Held in descending Priority order after each AddEvents call.
        /// </summary>
        protected List<EventItem> m_Events = new List<EventItem>();
        /// <summary>
        /// Set by Clear and consumed by Restart to force a full Init.
        /// </summary>
        protected bool m_ReInit;
        /// <summary>
        /// Whole seconds of Time.realtimeSinceStartup recorded when the app pauses.
        /// </summary>
        protected int m_PauseTime;

        protected IServerHandler m_ServerHandler;
        protected IStorageHandler m_StorageHandler;

        public EventController(IServerHandler serverHandler, IStorageHandler storageHandler)
        {
            m_StorageHandler = storageHandler;
            m_ServerHandler = serverHandler;
        }

        public List<EventItem> Events
        {
            get { return m_Events; }
        }

        #region PUBLIC_METODS

        /// <summary>
        /// Settings are assigned first because Load hands them to storage and AddEvent looks items
        /// up in them; the offline events are started before the server request so events can run
        /// before any reply arrives.
        /// </summary>
        public virtual void Init(SpecialEventSettings settings)
        {
            m_Settings = settings;
            Load();
            AddEvents(m_Settings.offlineEvents.GetEvents());
            StartEvents();
            m_ServerHandler.GetEvents(OnGotUpdatedEvents);
        }

        public void ReInit()
        {
            m_ServerHandler.GetEvents(OnGotUpdatedEvents);
        }

        private void OnGotEvents(IServerEventData[] datas)
        {
            if (datas == null)
            {
                return;
            }

            AddEvents(datas);
            StartEvents();
        }

        /// <summary>
        /// A null reply is ignored and the current list is kept. Unlike a plain start, UpdateEvents
        /// afterwards ends expired items and updates started ones.
        /// </summary>
        private void OnGotUpdatedEvents(IServerEventData[] datas)
        {
            if (datas == null)
            {
                return;
            }

            AddEvents(datas);
            StartEvents();
            UpdateEvents();
        }

        public virtual void Load()
        {
            m_StorageHandler.Load(ref m_Events, m_Settings);
            
        }

        public virtual void Save()
        {
            m_StorageHandler.Save(ref m_Events);
        }

        /// <summary>
        /// A known id only gets its dates and priority refreshed. An unknown id is taken from the
        /// settings, skipped if already over, then added and filled from storage; the dates are
        /// written again after LoadEvent so the server's dates win over stored ones. Ids missing
        /// from the settings are dropped.
        /// </summary>
        public void AddEvent(IServerEventData e)
        {
            int priority = e.Priority;
            int startDate = e.StartDate;
            int endDate = e.EndDate;
            EventItem item;
            if (TryGetByKey(e.Id, out item))
            {
                item.StartDate = startDate;
                item.EndDate = endDate;
                item.Priority = priority;
            }
            else
            {
                if (m_Settings.TryGetItem(e.Id, out item))
                {
                    item.StartDate = startDate;
                    item.EndDate = endDate;
                    item.Priority = priority;
                    if (item.IsEventEnd())
                    {
                        return;
                    }
                    m_Events.Add(item);
                    m_StorageHandler.LoadEvent(ref item) ;
                    item.StartDate = startDate;
                    item.EndDate = endDate;
                }
            }
        }

        public void AddEvents(IServerEventData[] data)
        {
            foreach (var e in data)
            {
                AddEvent(e);
            }
            // OrderByDescending is stable, so priorities 1, 5, 3 become 5, 3, 1 with ties kept in
            // arrival order. A new list is assigned, so a list obtained earlier through Events no
            // longer reflects later changes.
            m_Events = m_Events.OrderByDescending(x => x.Priority).ToList();
        }

        /// <summary>
        /// Each item is cleared before the list is emptied, and the flag makes the next Restart
        /// rebuild everything through Init.
        /// </summary>
        public void Clear()
        {
            m_ReInit = true;
            foreach (var e in m_Events)
            {
                e.Clear();
            }
            m_Events.Clear();
        }

        /// <summary>
        /// Without a pending Clear, only available items not yet inited are initialised; nothing is
        /// reloaded or re-requested.
        /// </summary>
        public void Restart()
        {
            if (m_ReInit)
            {
                m_ReInit = false;
                Init(m_Settings);
                return;
            }
            foreach (var e in m_Events)
            {
                if (e.IsAvailable() && !e.Inited)
                {
                    e.Init();
                }
            }
        }

        /// <summary>
        /// StartEvent is called on every available item whether or not it already started, unlike
        /// UpdateEvents, which checks IsStarted.
        /// </summary>
        public void StartEvents()
        {
            foreach (var e in m_Events)
            {
                if (e.IsAvailable())
                {
                    e.StartEvent();
                }
            }
            ShowSpecialEventNotificationOnLocation();
        }

        /// <summary>
        /// Ended items are ended first; available items are updated if started, otherwise started;
        /// unavailable items are left untouched.
        /// </summary>
        public void UpdateEvents()
        {
            foreach (var e in m_Events)
            {
                if (e.IsEventEnd())
                {
                    e.EndEvent();
                }
                else if (e.IsAvailable())
                {
                    if (e.IsStarted())
                    {
                        e.UpdateEvent();
                    }
                    else
                    {
                        e.StartEvent();
                    }
                }
            }
            ShowSpecialEventNotificationOnLocation();
        }

        /// <summary>
        /// Example: with sleepTimeForUpdate 300, pausing at 100 s and resuming at 450 s gives 350
        /// &gt; 300, so the server list is requested again. A value below zero turns this off.
        /// </summary>
        public void OnPause(bool pauseStatus)
        {
            int time = (int)Time.realtimeSinceStartup;
            if (pauseStatus)
            {
                m_PauseTime = time;
            }
            else if (time - m_PauseTime > m_Settings.sleepTimeForUpdate && m_Settings.sleepTimeForUpdate > -1)
            {
                ReInit();
            }
        }

        /// <summary>
        /// Works only on the main scene; each available, unfinished item has its notification
        /// refreshed or created, and every other item has its notification removed.
        /// </summary>
        protected virtual void ShowSpecialEventNotificationOnLocation()
        {
            if (m_Events == null)
            {
                return;
            }
            if (!MonoSingleton<SceneLoader>.Instance.IsMainScene())    
            {
                return;
            }
            var gameUI = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            foreach (var eventItem in m_Events)
            {
                if (eventItem.IsAvailable() && !eventItem.IsEventEnd())
                {
                    UIEventNotification notification;
                    if (gameUI.eventNotificationController.TryGetNotification(eventItem, out notification))
                    {
                        notification.Init(eventItem);
                    }
                    else
                    {
                        gameUI.eventNotificationController.CreateNotification(eventItem);
                    }

                }
                else
                {
                    gameUI.eventNotificationController.RemoveNotification(eventItem);
                }
            }
        }

        #endregion

        #region GET

        /// <summary>
        /// Returns a new list of the items that are of type T and pass the predicate, or all of
        /// them when it is null, in the controller's priority order.
        /// </summary>
        public List<T> GetEvents<T>(System.Predicate<T> predicate = null) where T : EventItem
        {
            List<T> result = new List<T>();
            for (int i = 0; i < m_Events.Count; i++)
            {
                var e = m_Events[i];
                if (e is T)
                {
                    T val = (T) e;
                    if (predicate == null || (predicate != null && predicate(val)))
                    {
                        result.Add(val);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the first item whose id equals key, or null when none does.
        /// </summary>
        public EventItem GetByKey(string key)
        {
            return m_Events.Find(x => x.id == key);
        }

        /// <summary>
        /// Same lookup as GetByKey; false means no item has that id.
        /// </summary>
        public bool TryGetByKey(string key, out EventItem item)
        {
            item = m_Events.Find(x => x.id == key);
            return item != null;
        }

        public bool HasEvent(string key)
        {
            return m_Events.FindIndex(x => x.id == key) != -1;
        }
        #endregion
    }
}
