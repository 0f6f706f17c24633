/*
 * Supplies the window used as an event's popup, either an existing UI window found by name or a
 * popup from an asset bundle attached under the game UI. The first window built is cached in
 * m_Popup and returned on later calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PopupPart : InGameEvents.EventPart
{
	[Serializable]
	public class AssetBundlePopup : AssetBundleComponent<UIPopupWindow>
	{
	}

	public string popupName;

	[Space]
	public bool uiFromBundle;

	public List<AssetBundlePopup> popups;

	protected UIEventWindow m_Popup;

	public override void OnInit()
	{
	}

	public virtual UIEventWindow GetSpecialEventPopup()
	{
		if (m_Popup != null)
		{
			return m_Popup;
		}
		m_Popup = LoadPrefab(popupName);
		return m_Popup;
	}

	protected UIEventWindow LoadPrefab(string name)
	{
		if (uiFromBundle)
		{
			return LoadPrefabFromBundle(name);
		}
		return LoadPrefabFromUI(name);
	}

	protected UIEventWindow LoadPrefabFromBundle(string name)
	{
		UIPopupWindow uIPopupWindow;
		AssetBundlePopup assetBundlePopup = popups.Find((AssetBundlePopup x) => x.name.Equals(name));
		if (assetBundlePopup != null)
		{
			uIPopupWindow = assetBundlePopup.GetSource();
		}
		else
		{
			uIPopupWindow = MonoSingleton<AssetBundlesLoader>.Instance.GetBundleAssetByName<GameObject>("uibundle", name, true).GetComponent<UIPopupWindow>();
		}
		// The id is suffixed with the event id only while the popup is added and looked up, so
		// each event gets its own window; putting the base id back keeps a later load of the same
		// source from appending the id twice.
		string nameId = uIPopupWindow.nameId + EventItem.id;
		string nameId2 = uIPopupWindow.nameId;
		uIPopupWindow.nameId = nameId;
		UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		window.AddChildPopup(uIPopupWindow);
		UIEventWindow window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(nameId);
		window2.Init(EventItem);
		uIPopupWindow.nameId = nameId2;
		return window2;
	}

	protected UIEventWindow LoadPrefabFromUI(string name)
	{
		UIEventWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>(name);
		window.Init(EventItem);
		return window;
	}
}
