/*
 * Invokes a serialized UnityEvent and finishes at once; forcing the node also invokes it.
 */
using UnityEngine.Events;

namespace Assets.Scripts.Cutscene
{
	public class UnityEventNode : ActionNode
	{
		public UnityEvent action;

		public override void Start()
		{
			base.Start();
			action.Invoke();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			action.Invoke();
		}
	}
}
