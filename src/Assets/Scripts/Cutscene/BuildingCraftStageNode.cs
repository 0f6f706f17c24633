/*
 * Moves a building to a named craft stage through the locations manager, both in Start before
 * finishing and in ForceFinish, so a skipped node still applies the stage.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingCraftStageNode : BuildingBaseNode {
		public string CraftStage;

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
			GameController.Instance.Locations.ProgressCraftStage(BuildingName, CraftStage);
		}
	}
}
