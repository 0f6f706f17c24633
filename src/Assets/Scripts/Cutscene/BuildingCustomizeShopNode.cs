/*
 * Previews a chosen skin on a building and opens the customize shop window, saving the previous
 * skin first so it can be restored. When the window closes, Denied restores the saved skin and any
 * other reply calls Success, and then the node finishes. ForceFinish always restores the saved
 * skin. The steps are virtual so that subclasses can change them.
 */
using Assets.Scripts.UI;
using System;

namespace Assets.Scripts.Cutscene {
	[Serializable, NodeGroup("Building")]
	public class BuildingCustomizeShopNode : BuildingBaseNode {
        public string skinName;
        protected string m_LastSkin;

        public string popupName = "CustomizeBuildingShop";

        public override void Start()
        {
            base.Start();

	        Customize();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            Cancel();
        }

        protected virtual void OnCustomizationWindowClosed(PopupCallbackType type)
        {
            if (type == PopupCallbackType.Denied) Cancel();
            else Success();
            Finish();
        }

        protected virtual void Cancel()
        {
            var building = Building;
            if(building != null)
            {
                building.CurrentSkin = m_LastSkin;
                building.ChangeCustomizeSkin(m_LastSkin, BuildingTransitionType.None);
            }
        }

        protected virtual void Success()
        {

        }

		protected virtual void Customize() {
			var building = Building;
			if(building != null) {
				// Saved before the skin changes; Cancel writes it back with no transition.
				m_LastSkin = building.CurrentSkin;
				building.MakeCustomizeable();
				building.CurrentSkin = skinName;
				building.ChangeCustomizeSkin(skinName, BuildingTransitionType.None);
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").OpenCustomizeShopBuildingWindow(building, OnCustomizationWindowClosed, popupName, true);
			}
		}
	}
}
