/*
 * Ends a building's timed build and refreshes its game object with a Progress transition. Start
 * does this and then finishes, and ForceFinish does it too, so a skipped node still completes the
 * build; a missing building is ignored.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingFinishNode : BuildingBaseNode {
		public string ProgressSkin;

		public override void Start() {
			base.Start();

			FinishTimedBuild();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			FinishTimedBuild();
		}

		private void FinishTimedBuild() {
			var building = Building;
			if(building != null) {
				building.FinishTimedBuild();
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
			}
		}
	}
}
