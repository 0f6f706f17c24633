/*
 * A base for building nodes: it resolves BuildingName through the current locations on each
 * access, and yields null when there are no locations.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingBaseNode : ActionNode {
		public string BuildingName;

		protected Building Building => MonoSingleton<GameController>.Instance.Locations?.GetBuildingByName(BuildingName);
	}
}
