/*
 * Spin event that steps through a Progress state machine and picks a reward segment. The current
 * segment is the first active one in m_Segments; it is chosen on first request and kept until a
 * spin completes. It is saved by id and restored by lookup. While Progress is Pending or Ready,
 * the event stays available and does not end, whatever the base timing says. Completing a spin
 * sends analytics, moves StartDate forward by nextSpinDelay, may schedule a follow-up event,
 * clears the segment and refreshes all events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network.InGameEvents;
using InGameEvents;

namespace Spin
{
    [CreateAssetMenu(menuName = "SpecialEvent/FreeSpinEventItem")]
    public class SpinEventItem : SpecialEventItem, ISegmentedEventItem
    {
        [Header("SpinEvent")]
        public int nextSpinDelay;  //через какое время стартанёт следующее событие
        public string nextEventId;  //id следующего события
        public int nextEventPriority;
        public int nextEventDuration;
        
        public enum OpenPopupByType
        {
            Auto = 1,
            Bank = 2,
            Icon = 3,
        }

        public enum State
        {
            /// <summary>
            /// These values are saved as an int in the progress field, so they must keep their
            /// order.
            /// </summary>
            NotReady = 0,
            Pending,
            Ready,
            Done,
            WaitForNext,
        }
        
        /// <summary>
        /// Created lazily by GetSaveData and reused, so repeated calls return the same instance.
        /// </summary>
        [NonSerialized]
        private SpinData m_SaveEventData;

        [NonSerialized]
        public OpenPopupByType openPopupType;

        [NonSerialized]
        public State Progress;

        SegmentWithNestedProductsPackWithWeight m_CurrentSegment;

        [SerializeField] 
        protected List<SegmentWithNestedProductsPackWithWeight> m_Segments;

        
        public virtual void OnSpinDone()
        {
            Debug.Log("Spin Done");
            Progress = State.Done;
            SendAnalitics();
            // The next start is counted from now, not from the old start.
            StartDate = GetCurrentTime() + nextSpinDelay;

            // A zero or negative duration skips the follow-up event.
            if (nextEventDuration > 0)
            {
                StartNextEvent();
            }
            ClearCurrentSegment();
            MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
        }

        public void StartNextEvent()
        {
            // Times are converted from seconds to milliseconds in long arithmetic. For example,
            // now at 1000 s with a duration of 60 s gives start 1000000 and end 1060000.
            var data = new Network.InGameEvents.EventData()
            {
                id = nextEventId, 
                start = GetCurrentTime() *1000L,
                end = (GetCurrentTime() + nextEventDuration) *1000L,
                priority = nextEventPriority
            };
            MonoSingleton<GameController>.Instance.EventController.AddEvents(new InGameEvents.Network.IServerEventData[] { data });
        }
        
        public override void ShowNotificationItem()
        {
            // No notification is shown when the notification object has an empty name.
            if (String.IsNullOrEmpty(notificationObject.name))
                return;
            
            base.ShowNotificationItem();
        }
        
        public override EventData.SEvent GetSaveData()
        {
            if (m_SaveEventData == null)
            {
                m_SaveEventData = (SpinData)CreateNewSaveData();
            }
            return m_SaveEventData;
        }

        protected override EventData.SEvent CreateNewSaveData()
        {
            return new SpinData();
        }

        public override void Save(EventData.SEvent sEventData)
        {
            base.Save(sEventData);
            SpinData data = (SpinData)sEventData;
            // A null id is stored when no segment is chosen. On load, an id that matches no
            // segment leaves the segment null, so the next GetCurrentSegment picks one again.
            data.segmentId = m_CurrentSegment != null ? m_CurrentSegment.Id : null;
            data.progress = ((int)Progress);
        }

        public override void Load(EventData.SEvent sEventData)
        {
            base.Load(sEventData);
            SpinData data = (SpinData)sEventData;
            m_CurrentSegment = m_Segments.Find(x => x.Id == data.segmentId);
            Progress = (State)data.progress;
        }

        public SegmentWithNestedProductsPackWithWeight GetCurrentSegment()
        {
            if (m_CurrentSegment == null)
            {
                // The first active segment in list order wins. If none is active, null is returned
                // and the search repeats on the next call.
                foreach (var segment in m_Segments)
                {
                    var isSegmentActive = segment.IsActive();
                    if (isSegmentActive)
                    {
                        m_CurrentSegment = segment;
                        break;
                    }
                }
            }

            return m_CurrentSegment;
        }

        public void ClearCurrentSegment()
        {
            m_CurrentSegment = null;
        }


        public override bool IsEventEnd()
        {
            if(Progress == State.Pending || Progress == State.Ready)
            {
                return false;
            }
            return base.IsEventEnd();
        }

        public override bool IsAvailable()
        {
            if (Progress == State.Pending ||  Progress == State.Ready)
            {
                return true;
            }
            return base.IsAvailable();
        }

        public override void StartEvent()
        {
            // Each start resets the popup opening type to Auto.
            openPopupType = OpenPopupByType.Auto;
            base.StartEvent();
        }


        Segment ISegmentedEventItem.GetSegment()
        {
            return GetCurrentSegment();
        }

        public void SendAnalitics()
        {
            MonoSingleton<AnalyticsController>.Instance.Call<ISpinHandler>(x =>
            {
                x.SpinPurchase(new DTOSpinPurchase(this));
            });
        }
    }
}
