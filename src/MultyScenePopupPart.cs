/*
 * Event popup part that picks a popup for each main scene. It loads and caches the popup on first
 * request and falls back to the base popup for unlisted scenes.
 */
using System;
using InGameEvents;
using UnityEngine;

public class MultyScenePopupPart : PopupPart
{
	public override UIEventWindow GetSpecialEventPopup()
	{
		for (int i = 0; i < this.popups.Length; i++)
		{
			string sceneName = MonoSingleton<SceneLoader>.Instance.MainSceneSettings.sceneName;
			MultyScenePopupPart.ScenePopupData scenePopupData = this.popups[i];
			if (scenePopupData.sceneName == sceneName)
			{
				if (scenePopupData.Popup != null)
				{
					return scenePopupData.Popup;
				}
				scenePopupData.Popup = this.LoadPrefab(scenePopupData.popupName);
				// ScenePopupData is a struct, so the copy holding the cached popup must be written
				// back into the array.
				this.popups[i] = scenePopupData;
				return scenePopupData.Popup;
			}
		}
		return base.GetSpecialEventPopup();
	}

	public MultyScenePopupPart.ScenePopupData[] popups;

	[Serializable]
	public struct ScenePopupData
	{
		public UIEventWindow Popup
		{
			get
			{
				return this._popup;
			}
			set
			{
				this._popup = value;
			}
		}

		public string popupName;

		public string sceneName;

		[NonSerialized]
		private UIEventWindow _popup;
	}
}
