/*
 * Event condition: false without an event controller or with an unknown id, otherwise true when
 * the event reports it is available and initialised.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Events")]
	public class AvailableEventNode : ConditionNode
	{
		public string id;

		public override bool GetState()
		{
			if (GameController.Instance.EventController == null)
				return false;

			return GameController.Instance.EventController.TryGetByKey(id, out var item) 
			       && item.IsAvailableAndInited();
		}
	}
}
