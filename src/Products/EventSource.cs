/*
 * Timed event reward: granting stores the count as a duration and then either extends an already
 * registered event with that id or registers a new event that starts now. New events are handed to
 * the EventController, which is then told to update.
 */
using System;
using UnityEngine;

namespace Products
{
	[CreateAssetMenu(menuName = "Products/Sources/EventSource")]
	public class EventSource : ProductSource, IInfinityTimer
	{
		#region Fields
		[SerializeField] protected AssetBundleGameObject m_Prefab;
		public string eventID;
		public int priority;
		private int duration;

		#endregion

		#region Methods
		public override void DoAction(int count)
		{
			// StartEvent reads this field, so calling it directly uses the last stored duration,
			// which is 0 before any grant.
			duration = count;
			StartEvent();
		}
        public override int GetProductBalance() => 0;
        #endregion
        
        public override UIBaseProduct GetUI()
        {
            GameObject _SourcePrefabTyped = m_Prefab.GetSource();
            if (_SourcePrefabTyped)
                return _SourcePrefabTyped.GetComponent<UIBaseProduct>();
            return null;
        }
        public void StartEvent()
        {
            var existedEvent = MonoSingleton<GameController>.Instance.EventController.GetByKey(eventID);
            if (existedEvent != null)
            {
                // An existing event is extended by duration instead of being replaced, and
                // priority is not applied again.
                existedEvent.EndDate += duration;
                return;
            }

            Network.InGameEvents.EventData ev = new Network.InGameEvents.EventData();
            ev.id = eventID;
            // Times are sent in milliseconds from Unix-epoch seconds: with count 3600 the end lies
            // 3,600,000 ms after the start.
            ev.start = GetCurrentTime() * 1000L;
            ev.end =  (GetCurrentTime() + duration) * 1000L;
            ev.priority = priority;

            MonoSingleton<GameController>.Instance.EventController.AddEvents(new InGameEvents.Network.IServerEventData[] { ev });
            MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
        }

        private readonly DateTime UnixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        protected int GetCurrentTime()
        {
            return (int)(DateTime.UtcNow - UnixStartDate).TotalSeconds;
        }
    }
}
