/*
 * Keeps one UICurrencyItem per currency type and writes the new amount into it when GameController
 * reports a change. GenerateCurrency runs once, creating an item for each currency in stored
 * progress and subscribing to changes. GetCurrencyItem looks in the dictionary first, then adopts
 * a matching pre-generated item, and otherwise clones the template.
 */
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UICurrencyController : MonoBehaviour
{
	public bool isGenerated;

	public List<UICurrencyItem> preGeneratedItems = new List<UICurrencyItem>();

	public UICurrencyItem templateItem;

	public Dictionary<int, UICurrencyItem> items = new Dictionary<int, UICurrencyItem>();

	public UIGameWindow gameUI;

	public void GenerateCurrency()
	{
		if (!isGenerated)
		{
			Dictionary<int, int> currency = MonoSingleton<StorageController>.Instance.Progress.Currency;
			foreach (KeyValuePair<int, int> entry in currency)
			{
				GetCurrencyItem((SoftCurrencyType)entry.Key);
			}
			isGenerated = true;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCurrencyChanged;
		}
	}

	private void OnEnable()
	{
		if (isGenerated && MonoSingleton<GameController>.HasInstance)
		{
			// Removing before adding keeps the handler from being registered twice when
			// GenerateCurrency already subscribed.
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCurrencyChanged;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCurrencyChanged;
		}
	}

	/// <summary>
	/// The handler is removed on disable and added again on enable once the currency has been
	/// generated.
	/// </summary>
	private void OnDisable()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCurrencyChanged;
		}
	}

	public void OnCurrencyChanged(SoftCurrencyType type, ValueChangedArgs<int> value)
	{
		UICurrencyItem currencyItem = GetCurrencyItem(type);
		// A change for a type with no item yet creates the item first.
		currencyItem.SetText(value.New.ToString());
	}

	public UICurrencyItem GetCurrencyItem(SoftCurrencyType type = SoftCurrencyType.Stars)
	{
		if (items.ContainsKey((int)type))
		{
			return items[(int)type];
		}
		if (preGeneratedItems.Count > 0)
		{
			// The first pre-generated item with the requested type is adopted and keeps its own
			// button setup.
			UICurrencyItem preGenerated = preGeneratedItems.Find((UICurrencyItem x) => x.type == type);
			if (preGenerated != null)
			{
				items.Add((int)type, preGenerated);
				preGenerated.SetImage(preGenerated.type);
				return preGenerated;
			}
		}
		UICurrencyItem newItem = this.InstantiateClone(templateItem);
		items.Add((int)type, newItem);
		newItem.type = type;
		newItem.SetImage(type);
		if (gameUI != null)
		{
			// A click passes the item's own type to the game window.
			newItem.SetButtonAction(delegate
			{
				gameUI.OnCurrencyButtonClick(newItem.type);
			});
		}
		return newItem;
	}
}
