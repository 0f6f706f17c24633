/*
 * Raises a business's level by Level as a delta, not as an absolute value, and refreshes its
 * building skin. Start does this and then finishes, and ForceFinish does it too; for example,
 * level 2 with Level 1 becomes 3.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class IncreaseBusinessLevelActionNode : ActionNode {
		public string BusinessName;
		public int Level;

		public override void Start() {
			base.Start();

			IncreaseBusinessLevel();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			IncreaseBusinessLevel();
		}

		private void IncreaseBusinessLevel() {
			var businessItem = GameController.Instance.BuildManager.GetItemById(BusinessName);
			// An unknown business name is ignored.
			if(businessItem != null) {
				businessItem.CurrentLevel += Level;
				businessItem.BusinessBuilding.UpdateSkin();
			}
		}
	}
}
