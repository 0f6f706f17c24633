/*
 * Event start condition: false without an event controller. An unknown id passes only when started
 * is false; otherwise the event's started status must equal started.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Events")]
	public class StartedEventNode : ConditionNode
	{
		public string id;
		public bool started = true;

		public override bool GetState()
		{
			if (GameController.Instance.EventController == null)
				return false;

			return GameController.Instance.EventController.TryGetByKey(id, out var item) 
			       ? item.IsStarted() == started 
			       : !started;
		}
	}
}
