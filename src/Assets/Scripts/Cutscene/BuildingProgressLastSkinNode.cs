/*
 * Asks the locations manager to progress the named building to its last skin, both in Start before
 * finishing and in ForceFinish.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingProgressLastSkinNode : BuildingBaseNode {
		public override void Start() {
			base.Start();

			StepProgress();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			StepProgress();
		}

		private void StepProgress() {
			GameController.Instance.Locations.ProgressLastSkinBuilding(BuildingName);
		}
	}
}
