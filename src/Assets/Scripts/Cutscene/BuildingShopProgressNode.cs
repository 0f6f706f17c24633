/*
 * Runs a cutscene step in which a building previews a skin and the player accepts or denies it in
 * the customize shop window. Customize steps the building to skinName and opens the window with a
 * close callback. That callback sends Denied to Cancel and any other result to Success, then
 * always finishes the node. Cancel steps the building back to defaultSkinName and can
 * force-complete the whole running cutscene.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class BuildingShopProgressNode : BuildingCustomizeShopNode
	{
		protected override void OnCustomizationWindowClosed(PopupCallbackType type)
		{
			if (type == PopupCallbackType.Denied)
			{
				this.Cancel();
			}
			else
			{
				this.Success();
			}
			this.Finish();
		}

		public override void ForceFinish()
		{
			// Marks the node completed directly, without calling the base ForceFinish.
			base.CurrentState = ActionNode.State.Completed;
			if (ResourceManager.GetGeneralSettings().DebugMode)
			{
				UnityEngine.Debug.LogFormat("Action {0} finished forcefully", new object[]
				{
					base.GetType()
				});
			}
		}

		protected override void Cancel()
		{
			Building building = base.Building;
			if (building != null)
			{
				building.StepProgress(this.defaultSkinName, BuildingTransitionType.Progress);
			}
			if (this.breakCutsceneOnCancel)
			{
				ActionManager.Instance.DoForceComplete();
			}
		}

		protected override void Success()
		{
		}

		protected override void Customize()
		{
			Building building = base.Building;
			if (building != null)
			{
				building.StepProgress(this.skinName, BuildingTransitionType.Progress);
				MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI", false).OpenCustomizeShopBuildingWindow(building, new Action<PopupCallbackType>(this.OnCustomizationWindowClosed), this.popupName, true);
			}
			else
			{
				this.Cancel();
			}
		}

		public string defaultSkinName = "default";

		public bool breakCutsceneOnCancel = true;
	}
}
