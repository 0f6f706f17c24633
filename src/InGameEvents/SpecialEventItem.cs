/*
 * Event whose state can be saved and loaded. Load and Save read or write its id, dates and started
 * flag in one EventData.SEvent, then pass that same record to every part that implements
 * ISavePart, in list order.
 */
using System;
using UnityEngine;

namespace InGameEvents
{
    [CreateAssetMenu(menuName = "SpecialEvent/SpecialEventItem")]
    public class SpecialEventItem : CompositeEventItem, ISaveEvent, ISavePart
    {
        public EventPrefs EventPrefs
        {
            get { return m_Prefs; }
            set { m_Prefs = value; }
        }

        [NonSerialized] private EventPrefs m_Prefs;
        [NonSerialized] private EventData.SEvent m_SaveEventData;

        public virtual EventData.SEvent GetSaveData()
        {
            // Created on first use and then reused, so every Save writes into the same record.
            if (m_SaveEventData == null)
            {
                m_SaveEventData = this.CreateNewSaveData();
            }

            return m_SaveEventData;
        }

        protected virtual EventData.SEvent CreateNewSaveData()
        {
            return new EventData.SEvent();
        }

        public virtual void Load(EventData.SEvent sEventData)
        {
            // A zero date in saved data counts as not set and keeps the current value. A saved end
            // date below -1 becomes int.MaxValue through the EndDate setter.
            if (sEventData.startDate != 0)
            {
                StartDate = sEventData.startDate;
            }
            if (sEventData.endDate != 0)
            {
                EndDate = sEventData.endDate;
            }

            // Unlike the dates, the started flag is always overwritten, even with false.
            Started = sEventData.started;

            // Parts share one record, so each must use its own fields in it.
            for (int i = 0; i < parts.Count; i++)
            {
                var saveHandler = parts[i] as ISavePart;
                if (saveHandler != null)
                {
                    saveHandler.Load(sEventData);
                }
            }
        }

        public virtual void Save(EventData.SEvent sEventData)
        {
            // Writes the event's own fields before the parts, so parts see a record that already
            // has the id and dates.
            sEventData.id = id;
            sEventData.startDate = StartDate;
            sEventData.endDate = EndDate;
            sEventData.started = Started;

            for (int i = 0; i < parts.Count; i++)
            {
                var saveHandler = parts[i] as ISavePart;
                if (saveHandler != null)
                {
                    saveHandler.Save(sEventData);
                }
            }
        }
    }
}
