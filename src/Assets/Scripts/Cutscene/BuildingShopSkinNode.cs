/*
 * Marks a shop skin as purchased with the set status and applies it to the building, both in Start
 * before finishing and in ForceFinish.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingShopSkinNode : BuildingBaseNode {
		[SerializeField]
		protected string buildingSkin;

		[SerializeField]
		protected BuildingTransitionType buildingTransitionType;

		[SerializeField]
		protected Shop.Status buildingSkinStatus;

		public override void Start() {
			base.Start();

			SetCurrentSkin();

			Finish();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			SetCurrentSkin();
		}

		private void SetCurrentSkin() {
			var building = Building;
			building.MakeCustomizeable();
			building.SkinOptions[buildingSkin].Purchased = true;
			building.SkinOptions[buildingSkin].status = buildingSkinStatus;
			// Applies the skin first with no transition, then again with the set
			// buildingTransitionType.
			building.ChangeCustomizeSkin(buildingSkin, BuildingTransitionType.None);
			building.ChangeCustomizeSkin(buildingSkin, buildingTransitionType);
		}
	}
}
