/*
 * Advances a building to a progress skin and, for a skin whose name contains "repaired", reports a
 * product movement to analytics. Start does this and then finishes; ForceFinish repeats it.
 */
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingProgressNode : BuildingBaseNode {
		public string ProgressSkin;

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
			GameController.Instance.Locations.ProgressBuilding(BuildingName, ProgressSkin);

			// The skin's step is found by name in the building settings, and its back-office ID
			// goes into a Received product event with amount 1; without matching building data or
			// a matching step nothing is sent.
			if(ProgressSkin.Contains("repaired")) {
				BuildingSettingsSpace.BuildingData building = GameController.Instance.Locations.settings.building.Find(x => x.name == BuildingName);

				if(building != null) {
					BuildingSettingsSpace.BuildingData.StepData step = building.steps.Find(x => x.name == ProgressSkin);

					if(step != null) {
						AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct {
							productId = step.backofficeId,
							productName = BuildingName,
							movement_source_type_id = 4,
							product_action_id = 6,
							amount = 1,
							movement_source_id = "Location",
							action = AnalyticsConstants.ProductMovementAction.Received,
							product_balance = 1
						}));
					}
				}
			}
		}
	}
}
