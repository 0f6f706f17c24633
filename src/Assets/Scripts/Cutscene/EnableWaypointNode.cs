/*
 * Passes the `disable` flag straight to the waypoint manager for the named point in the named
 * system. It does this in Start, which then finishes, and again in ForceFinish.
 */
using System;

namespace Assets.Scripts.Cutscene
{
	[Serializable]
	[NodeGroup("Move")]
	public class EnableWaypointNode : ActionNode
	{
		public string systemName;

		public string pointName;

		public bool disable;

		public override void Start()
		{
			base.Start();
			UnlockWaypoint();
			Finish();
		}

		public override void ForceFinish()
		{
			base.ForceFinish();
			UnlockWaypoint();
		}

		public void UnlockWaypoint()
		{
			MonoSingleton<GameController>.Instance.WaypointsManager.DisablePoint(systemName, pointName, disable);
		}
	}
}
