/*
 * A match-3 button that needs a currency balance. On enable it hides itself once the level cap is
 * reached (when disableWhenReachMaxLevel is set), shows the level and a "have/need" text, and
 * hooks the click. A click with enough currency starts the match via the game window and fires
 * OnSuccessfulClick. Otherwise it opens a hint popup for 2 seconds and fires OnFailClick.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class UICurrencyMatch3Button : UIAdditionalMatch3Button
{
	[Header("Currency Settings")]
	public SoftCurrencyType currencyType;

	public int needCurrency;

	public TextMeshProUGUI currencyText;

	public UnityEvent OnSuccessfulClick;

	public UnityEvent OnFailClick;

	public string textFormat = "{0}/{1}";

	public override void OnEnable()
	{
		int match3Level = MonoSingleton<GameController>.Instance.GetMatch3Level(key, type);
		if (disableWhenReachMaxLevel)
		{
			int maxMatch3Level = ResourceManager.GetGameSettings().GetMaxMatch3Level(type, key);
			// A max level of 0 or less means no cap, so the button stays shown.
			if (match3Level >= maxMatch3Level && maxMatch3Level > 0)
			{
				base.gameObject.SetActive(false);
				// Returning here also skips adding the click listener.
				return;
			}
		}
		if ((bool)numberText)
		{
			numberText.text = match3Level.ToString();
		}
		if ((bool)button)
		{
			button.onClick.AddListener(OnClickButton);
		}
		if ((bool)currencyText)
		{
			int currency = MonoSingleton<GameController>.Instance.GetCurrency(currencyType);
			// Example: 3 held and 5 needed give "3/5" with the default format.
			currencyText.text = string.Format(textFormat, currency, needCurrency);
		}
	}

	public override void OnDisable()
	{
		if ((bool)button)
		{
			button.onClick.RemoveListener(OnClickButton);
		}
	}

	public override void OnClickButton()
	{
		if (MonoSingleton<GameController>.Instance.GetCurrency(currencyType) >= needCurrency)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(type, key);
			EventHelper.SafeCall(OnSuccessfulClick);
			InvokeOnClick();
		}
		else
		{
			UIHintPopup window = MonoSingleton<UIMainController>.Instance.GetWindow<UIHintPopup>("HintPopup");
			window.OpenPopup(delegate(PopupCallbackParameters popupParams)
			{
			}, "Пройдите больше уровней что бы заработать ключики", 2f);
			EventHelper.SafeCall(OnFailClick);
		}
	}
}
