/*
 * Moves a building to a progress skin, either at once or by starting the parent quest's timer,
 * then finishes; ForceFinish does the same step.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingBuildNode : BuildingBaseNode {
		public string ProgressSkin;
		protected bool _ignoreQuestTimer;

		public override void Start() {
			base.Start();

			Build();

			Finish();
		}

		public override void Finish() {
			base.Finish();
		}

		public override void Update() {
		}

		public override void ForceFinish() {
			base.ForceFinish();

			Build();
		}


		private void Build() {
			var building = Building;
			if(building != null) {
				// With zero quest duration or the ignore flag set, progress is applied at once
				// through the locations. Otherwise the quest records the building, starts its
				// timer, and the building steps to ProgressSkin with a Progress transition.
				if(_ignoreQuestTimer || ParentQuest.Duration == 0) {
					GameController.Instance.Locations.ProgressBuilding(BuildingName, ProgressSkin);
				} else {
					ParentQuest.TimedBuilding = BuildingName;
					ParentQuest.StartTimer();
					building.StepProgress(ProgressSkin, BuildingTransitionType.Progress);
				}
			}
		}
	}
}
