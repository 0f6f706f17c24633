/*
 * Makes a building customizable, shows its default customize skin and opens the customization
 * window, optionally after a delay. The node keeps running until the window closes with Accepted.
 * That reply starts the parent quest's timer when the quest has a duration and finishes the node;
 * other replies leave it running. ForceFinish runs the same setup again.
 */
using System;
using System.Linq;
using Assets.Scripts.Quests;
using Assets.Scripts.UI;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingCustomizeNode : BuildingBaseNode {
		public float delay;

		public override void Start() {
			base.Start();

			Customize();
		}

		public override void ForceFinish() {
			base.ForceFinish();

			Customize();
		}

		private void OnCustomizationWindowClosed(PopupCallbackParameters obj) {
			if(obj.CallbackType == PopupCallbackType.Accepted) {
				StartQuestTimer();
				Finish();
			}
		}

		private void Customize() {
			var building = Building;
			// Stored on the quest before the null check, so a missing building stores null.
			ParentQuest.customizedBuilding = building;

			if(building != null) {
				building.MakeCustomizeable();
				building.ChangeCustomizeSkin(GetDefaultCustomizeSkin().Name, BuildingTransitionType.MakeCustomizable);

				// A positive delay defers opening the window through InvokeHelper; the skin change
				// above happens at once either way.
				if(delay > 0) {
					InvokeHelper.Invoke(StartCustomize, delay, false);
				} else {
					StartCustomize();
				}
			} else {
				UnityEngine.Debug.LogErrorFormat("Building {0} is null", BuildingName);
				Finish();
			}
		}

		private void StartCustomize() {
			// The flag is true only when no skin option is priced at zero: prices 100 and 250 give
			// true, prices 0 and 100 give false.
			var isFreeCustomization = !Building.SkinOptions.Any(x => x.Value.Price == 0);

			UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeBuildingWindow(Building, OnCustomizationWindowClosed, isFreeCustomization);
		}

		private void StartQuestTimer() {
			// A quest that is already complete gets no timer.
			if(ParentQuest.Status == Quest.State.Complete) {
				return;
			}

			var building = Building;
			if(building != null && ParentQuest.Duration > 0) {
				ParentQuest.TimedBuilding = BuildingName;
				ParentQuest.StartTimer();
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
			}
		}

		private BuildingSkinOption GetDefaultCustomizeSkin() {
			return Building.GetDefaultCustomizeSkin();
		}
	}
}
