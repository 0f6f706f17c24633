/*
 * Gives an event its own soft currency. At init, unless the event has ended, it replaces that
 * currency's settings entry with one built from this part and creates a zero balance if the player
 * has none. It then fires a change notice with equal old and new values, so listeners show the
 * current balance. Starting the event can reset the balance to startValue.
 */
using System;
using UnityEngine;

[Serializable]
public class OverridedCurrencyPart : InGameEvents.EventPart
{
	public SoftCurrencyType type;

	public int startValue;

	public bool resetOnStart = true;

	[Space]
	public AssetBundleSprite sprite;

	public AssetBundleGameObject effect;

	public override void OnInit()
	{
		if (EventItem.IsEventEnd())
		{
			return;
		}
		SoftCurrencyType type = this.type;
		var currencyItem = GetCurrencyItem();
		ResourceManager.GetCurrencySettings().ReplaceItem(currencyItem);
		ProgressData progressData = GlobalStorageController.Instance.LocalStorage.CachedUserProgress.progressData;
		if (!progressData.HasCurrency(type))
		{
			progressData.SetHiddenCurrency(0, type);
			MonoSingleton<GameController>.Instance.UpdateCurrencyChanged();
		}
		int currency = progressData.GetCurrency(type);
		MonoSingleton<GameController>.Instance.InvokeCurrencyChanged(type, new ValueChangedArgs<int>
		{
			Old = currency,
			New = currency
		});
	}

	public override void StartEvent()
	{
		base.StartEvent();
		if (resetOnStart)
		{
			MonoSingleton<GameController>.Instance.SetCurrency(startValue, type);
		}
	}

	public override void Save(EventData.SEvent sEvent)
	{
		base.Save(sEvent);
		sEvent.currencyType = type;
	}

	public CurrencySettings.CurrencySettingsItem GetCurrencyItem()
	{
		CurrencySettings.CurrencySettingsItem currencySettingsItem = new CurrencySettings.CurrencySettingsItem();
		currencySettingsItem.type = type;
		currencySettingsItem.startValue = startValue;
		// Sprite and effect are filled only when a source is set; otherwise they keep the new
		// item's defaults.
		if (!string.IsNullOrEmpty(sprite.m_Source))
		{
			currencySettingsItem.sprite = sprite.GetSource();
		}
		if (!string.IsNullOrEmpty(effect.m_Source))
		{
			currencySettingsItem.effect = effect.GetSource();
		}
		return currencySettingsItem;
	}
}
