/*
 * Debug menu for testing progress and currencies. Start fills the two dropdowns from the saved
 * additional match-3 levels. SetLevel writes the typed level into the saved entry that matches the
 * chosen type and key, or into the default progress. It also points LevelLoadController at that
 * level and saves. The other buttons parse their input fields and add, subtract or zero coins,
 * materials and stars through GameController.
 */
using Assets.Scripts.Core;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIChangeLevelMenu : MonoBehaviour
{
	public TMP_Dropdown match3TypeDropdown;
	public TMP_Dropdown match3TypeKeyDropdown;
	public TMP_InputField match3LevelInput;
	public TMP_InputField coinsInput;
	public TMP_InputField currencyInput;
	public TMP_InputField maxZoomCameraInput;
	public UISettingsWindow settingsWindow;

	public UIChangeLevelMenu()
	{
	}

	private void Start()
	{
		List<AdditionalMatch3Data> additionalMatch3Levels = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels;
		List<string> typeOptions = new List<string>();
		// "Default" and an empty key come first, so the first option in each dropdown selects the
		// main level line; AddOptions appends after any options set in the editor.
		typeOptions.Add("Default");
		List<string> keyOptions = new List<string>();
		keyOptions.Add(string.Empty);
		for (int i = 0; i < additionalMatch3Levels.Count; i++)
		{
			AdditionalMatch3Data item = additionalMatch3Levels[i];
			string typeName = item.type.ToString();
			string key = item.key;
			if (!typeOptions.Contains(typeName))
			{
				typeOptions.Add(typeName);
			}
			if (!keyOptions.Contains(key))
			{
				keyOptions.Add(key);
			}
		}
		match3TypeDropdown.AddOptions(typeOptions);
		match3TypeKeyDropdown.AddOptions(keyOptions);
	}

	public void SetLevel()
	{
		// int.Parse throws on empty or non-numeric text, so the field must hold a whole number
		// before this button is pressed.
		int level = int.Parse(match3LevelInput.text);
		// The caption must exactly name a Match3Type member, which the "Default" entry and the
		// type names added in Start do.
		Match3Engine.Match3Type type = (Match3Engine.Match3Type)System.Enum.Parse(typeof(Match3Engine.Match3Type), match3TypeDropdown.captionText.text);
		string key = match3TypeKeyDropdown.captionText.text;
		AdditionalMatch3Data additionalMatch3Data = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels.Find((AdditionalMatch3Data x) => 
		{
			return x.type == type && x.key == key;
		});
		// If no saved entry matches and the type is not Default, nothing is stored, but the level
		// is still passed to LevelLoadController below.
		if (additionalMatch3Data != null)
		{
			additionalMatch3Data.level = level;
		}
		else if (type == Match3Engine.Match3Type.Default)
		{
			MonoSingleton<StorageController>.Instance.Progress.Match3Level = level;
		}
		match3LevelInput.text = string.Empty;
		// These static fields set which level LevelLoadController uses next.
		Match3Engine.LevelLoadController.LevelKey = key;
		Match3Engine.LevelLoadController.Match3Type = type;
		Match3Engine.LevelLoadController.CurrentLevel = level;
		UISettingsWindow uISettingsWindow = UIMainController.Instance.GetWindow<UISettingsWindow>("Settings");
		// Moves the settings window to its "TasksForLevel" view after the level is set.
		uISettingsWindow.SwitchWindow("TasksForLevel");
		MonoSingleton<StorageController>.Instance.SaveAll(false);
	}

	public void AddCoins()
	{
		if (!string.IsNullOrEmpty(coinsInput.text))
		{
			MonoSingleton<GameController>.Instance.AddCurrency(int.Parse(coinsInput.text), SoftCurrencyType.Coins);
			coinsInput.text = string.Empty;
		}
	}

	public void RemoveCoins()
	{
		if (!string.IsNullOrEmpty(coinsInput.text))
		{
			MonoSingleton<GameController>.Instance.TrySubstractCurrency(int.Parse(coinsInput.text), SoftCurrencyType.Coins);
			coinsInput.text = string.Empty;
		}
	}

	public void SetZeroCoins()
	{
		MonoSingleton<GameController>.Instance.SetZeroCurrency(SoftCurrencyType.Coins);
	}

	public void AddCurrency()
	{
		if (!string.IsNullOrEmpty(currencyInput.text))
		{
			// The same amount is applied to both Materials and Stars.
			int amount = int.Parse(currencyInput.text);
			MonoSingleton<GameController>.Instance.AddCurrency(amount, SoftCurrencyType.Materials);
			MonoSingleton<GameController>.Instance.AddCurrency(amount, SoftCurrencyType.Stars);
			currencyInput.text = string.Empty;
		}
	}

	public void RemoveCurrency()
	{
		if (!string.IsNullOrEmpty(currencyInput.text))
		{
			int amount = int.Parse(currencyInput.text);
			MonoSingleton<GameController>.Instance.TrySubstractCurrency(amount, SoftCurrencyType.Materials);
			MonoSingleton<GameController>.Instance.TrySubstractCurrency(amount, SoftCurrencyType.Stars);
			currencyInput.text = string.Empty;
		}
	}

	public void SetCurrencyZero()
	{
		MonoSingleton<GameController>.Instance.SetZeroCurrency(SoftCurrencyType.Materials);
		MonoSingleton<GameController>.Instance.SetZeroCurrency(SoftCurrencyType.Stars);
	}

	public void ResetAllFUE()
	{
		MonoSingleton<StorageController>.Instance.data.fueData.ResetAllFue();
	}

	public void SetMaxCameraZoom()
	{
		if (!string.IsNullOrEmpty(maxZoomCameraInput.text))
		{
			// float.Parse reads the text using the current culture's decimal separator.
			CameraController.Instance.maxOrthographicSize = float.Parse(maxZoomCameraInput.text);
			maxZoomCameraInput.text = string.Empty;
		}
	}

	public void ClearKey()
	{
		GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
	}
}
