/*
 * Popup listing selectable languages. When the window is created, one button is cloned from a
 * template for each entry of Language.languageFilter, labelled through Language.Get, and the
 * current language's toggle is turned on. Clicking a button switches language and saves all
 * storage. The result arrives through Language.OnAbortSwitch or OnSuccessSwitch, which are
 * subscribed in OpenPopup and dropped in CloseWindow. An abort restores the previous selection,
 * and a success closes the window.
 */
using System.Collections.Generic;

using Assets.Scripts.Core;

using UnityEngine;

public class UILanguageWindow : UIPopupWindow
{
	[Header("UILanguageWindow")]
	public UILanguageButton languageBtnTmplate;

	private int lastIndex;

	private int currentIndex;

	private Dictionary<int, UILanguageButton> languageButtons = new Dictionary<int, UILanguageButton>();

	protected override void CreateWindow()
	{
		base.CreateWindow();
		CreateButtons();
	}

	private void CreateButtons()
	{
		int position = 0;
		foreach (LanguageCode item in Language.languageFilter)
		{
			string tag = item.ToString();
			UILanguageButton component = InstantiateExtension.InstantiateClone<UILanguageButton>(this, languageBtnTmplate, Sibling.SetAsLastSibling);
			component.text.text = Language.Get($"Lang.{tag}", "Common");
			// Copied per iteration so each click handler keeps its own position; capturing
			// position itself would pass the final count to every button.
			int index = position;
			component.button.onClick.AddListener(delegate
			{
				SwitchLanguage(index);
			});
			if (item == Language.CurrentLanguage())
			{
				component.toggle.isOn = true;
				currentIndex = index;
			}
			position++;
			languageButtons.Add(index, component);
		}
		languageBtnTmplate.gameObject.SetActive(value: false);
	}

	public void SwitchLanguage(int languageIndex)
	{
		lastIndex = currentIndex;
		currentIndex = languageIndex;
		Language.SwitchLanguage(Language.languageFilter[currentIndex]);
		MonoSingleton<StorageController>.Instance.SaveAll();
	}

	protected void OnAbortSwitchLanguage()
	{
		currentIndex = lastIndex;
		languageButtons[lastIndex].toggle.isOn = true;
	}

	protected void OnSuccessSwitchLanguage()
	{
		CloseWindow();
	}

	public override void OpenPopup()
	{
		base.OpenPopup();
		Language.OnAbortSwitch += OnAbortSwitchLanguage;
		Language.OnSuccessSwitch += OnSuccessSwitchLanguage;
	}

	public override void CloseWindow()
	{
		base.CloseWindow();
		Language.OnAbortSwitch -= OnAbortSwitchLanguage;
		Language.OnSuccessSwitch -= OnSuccessSwitchLanguage;
	}
}
