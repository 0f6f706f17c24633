/*
 * Shop cutscene node that opens the customize window without a building. On cancel it runs the
 * base revert and then removes the character named characterName from the scene.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
	public class AnimalShopNode : BuildingShopProgressNode
	{
		protected override void Cancel()
		{
			base.Cancel();
			MonoSingleton<GameController>.Instance.RemoveCharacterFromScene(this.characterName);
		}

		protected override void Customize()
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI", false).OpenCustomizeShopBuildingWindow(null, new Action<PopupCallbackType>(this.OnCustomizationWindowClosed), this.popupName, true);
		}

		public string characterName;
	}
}
