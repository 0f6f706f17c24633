/*
 * Cutscene node that starts or extends an in-game event when it runs, then finishes at once.
 */
using System;
using InGameEvents;
using InGameEvents.Network;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Events")]
	public class StartEventNode : ActionNode
	{
		public override void Start()
		{
			base.Start();
			this.StartEvent();
			this.Finish();
		}

		public void StartEvent()
		{
			EventItem byKey = MonoSingleton<GameController>.Instance.EventController.GetByKey(this.eventID);
			if (byKey != null)
			{
				// An event the controller already knows is prolonged by duration instead of being
				// created again.
				byKey.EndDate += this.duration;
			}
			else
			{
				Network.InGameEvents.EventData sserverEventData = new Network.InGameEvents.EventData();
				sserverEventData.id = this.eventID;
				// Times are sent in milliseconds: with 1000 seconds since the Unix epoch and
				// duration 3600, start is 1,000,000 and end is 4,600,000; the long literal makes
				// the multiply happen in 64 bits.
				sserverEventData.start = this.GetCurrentTime() * 1000L;
				sserverEventData.end = (this.GetCurrentTime() + this.duration) * 1000L;
				sserverEventData.priority = this.priority;
				MonoSingleton<GameController>.Instance.EventController.AddEvents(new IServerEventData[]
				{
					sserverEventData
				});
				MonoSingleton<GameController>.Instance.EventController.UpdateEvents();
			}
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			this.StartEvent();
		}

		protected int GetCurrentTime()
		{
			return (int)(DateTime.UtcNow - this.UnixStartDate).TotalSeconds;
		}

		private readonly DateTime UnixStartDate = new DateTime(1970, 1, 1, 0, 0, 0, 0);

		public string eventID;

		public int duration;

		public int priority;
	}
}
