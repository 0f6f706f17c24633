/*
 * Drives the cross-rocket booster button. It reads the booster's count, lock and selection state
 * from the GameController singleton and shows either a counter or a plus icon, plus a pulsing
 * highlight while the booster is selected. A click toggles selection, which switches the input
 * context and swaps the progress panel for an additional window. When none are owned, a click
 * instead opens a buy window, and if buying three fails it opens the bank popup, whose callback
 * spends coins and sends analytics. Start subscribes to the level-finish event and OnDestroy
 * unsubscribes.
 */
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CrossRocketBoosterButton : MonoBehaviour
{
	/// <summary>
	/// Icon shown when booster is selected
	/// </summary>
	public Image highlight;

	/// <summary>
	/// Icon with plus. It is shown when there is no booster in inventory
	/// </summary>
	public GameObject plusIcon;

	/// <summary>
	/// Icon with count. It is shown when there is booster in inventory
	/// </summary>
	public GameObject counterIcon;

	/// <summary>
	/// Booster button
	/// </summary>
	public Button button;

	/// <summary>
	/// Object for locked button
	/// </summary>
	public GameObject lockedButtonPref;

	/// <summary>
	/// Count of boosters text
	/// </summary>
	public TMP_Text counterText;

	/// <summary>
	/// Is booster locked
	/// </summary>
	[System.NonSerialized]
	public bool _locked
		;
	/// <summary>
	/// Sequence for highlight animation
	/// </summary>
	Sequence _highlightSq;

	/// <summary>
	/// Shown in place of the progress panel while the booster is selected; OnFinishLevelStart reads
	/// its isElementShown to decide whether to undo the selection.
	/// </summary>
	public UITweenMoveAnimation additionalWindow;

	/// <summary>
	/// Turned on and off together with mask by ActiveBaseElements, which also moves mask onto this
	/// button's position.
	/// </summary>
	public GameObject blackImage;

	public GameObject mask;

	/// <summary>
	/// Every button here is made non-interactable while the booster is selected and interactable
	/// again when it is deselected.
	/// </summary>
	public List<Button> disableButtons;

	/// <summary>
	/// Both constants are passed to the bank popup when buying with coins fails.
	/// </summary>
	[Header("Analytics")]
	[Constants("BuyIapSourceTypes")]
	public IntConstant buySourceTypeId;
	[Constants("BuyIapSources")]
	public IntConstant buySourceId;

	/// <summary>
	/// Start execution.
	/// </summary>
	void Start()
	{
		Refresh();
                LevelLogic.OnFinishLevelStart += OnFinishLevelStart;
	}

	/// <summary>
	/// Destroy execution.
	/// </summary>
	void OnDestroy()
	{
		// The event is static, so it would keep calling into this component after destruction if
		// it were not removed here.
		LevelLogic.OnFinishLevelStart -= OnFinishLevelStart;
	}

	/// <summary>
	/// Disable booster button.
	/// </summary>
	public void Disable()
	{
		// Only the click handler reads this flag; the button's visuals do not change.
		_locked = true;
	}

    /// <summary>
	/// Enable booster button.
	/// </summary>
	public void Enable()
	{
		_locked = false;
	}

	/// <summary>
	/// Changes interactable state for button.
	/// </summary>
	/// <param name="value">Target interactable state.</param>
	public void SetInteractable(bool value)
	{
		// Interactable and locked are mirror states: the locked overlay is shown exactly when the
		// counter icon is hidden.
		if (value)
		{
			button.interactable = true;
			lockedButtonPref.SetActive(false);
			counterIcon.SetActive(true);
		}
		else
		{
			button.interactable = false;
			lockedButtonPref.SetActive(true);
			counterIcon.SetActive(false);
		}
	}

	/// <summary>
	/// Refreshes button according to booster count and selection state.
	/// </summary>
	public void Refresh()
	{
		// Without a GameController instance, the counter icon is shown, the highlight is hidden
		// and HUD slots are unblurred.
		if (MonoSingleton<GameController>.HasInstance)
		{
			int count = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.CrossRocket);
			// While the booster is locked, the icons are left as they were. Otherwise, for
			// example, a count of 2 shows "2" on the counter icon and a count of 0 shows the plus
			// icon.
			if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.CrossRocket))
			{
				if (count > 0)
				{
					counterText.text = count.ToString();
					counterIcon.SetActive(true);
					plusIcon.SetActive(false);
				}
				else
				{
					counterIcon.SetActive(false);
					plusIcon.SetActive(true);
				}
			}

			if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.CrossRocket))
			{
				if (highlight != null)
				{
					highlight.gameObject.SetActive(true);
					highlight.color = Color.white;
					// Builds a 0.1 s wait, a fade to transparent over 0.8 s and a fade back to
					// white over 0.8 s, so each endless loop (-1) takes 1.7 s.
					_highlightSq = DOTween.Sequence();
					_highlightSq.Append(highlight.DOColor(new Color(1, 1, 1, 0), 0.8f).SetEase(Ease.Linear));
					_highlightSq.Append(highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
					_highlightSq.PrependInterval(0.1f);
					_highlightSq.SetLoops(-1);
				}

				MonoSingleton<HUDController>.Instance.BlurSlots();
			}
			else
			{
				// Killing the sequence stops the endless pulse before the highlight is hidden.
				if (_highlightSq != null)
					_highlightSq.Kill();
				if (highlight != null)
					highlight.gameObject.SetActive(false);

				// Deselected refreshes also clear the dimming and re-enable disableButtons.
				ActiveBaseElements(false);

				MonoSingleton<HUDController>.Instance.UnblurSlots();
			}
		}
		else
		{
			counterIcon.SetActive(true);
			plusIcon.SetActive(false);

			if (highlight != null)
				highlight.gameObject.SetActive(false);

			MonoSingleton<HUDController>.Instance.UnblurSlots();
		}
	}

	/// <summary>
	/// Executes when button is clicked.
	/// </summary>
	public void OnButtonClickAction()
	{
		// Clicks are ignored while Disable is in force or input is globally locked.
		if (_locked || ControlAssistant.IsInputLocked)
			return;

		BoosterType boosterType = BoosterType.CrossRocket;
		if (MonoSingleton<GameController>.HasInstance)
		{
			// With no boosters left the click opens the buy window; otherwise it toggles selection
			// through DeselectBooster.
			if (MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType) <= 0)
			{
				UIBuyBoosterWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
				BoostersSettings boostersSettings = MonoSingleton<GameController>.Instance.BoostersSettings;
				int price = boostersSettings.GetBoosterPrice(boosterType);
				window.SetData(boosterType, price);
				// Input stays locked until the popup callback. The accept-and-buy path and the
				// decline path unlock here, while a failed buy leaves the lock for ShowBankPopup's
				// callback to release.
				ControlAssistant.LockInput();
				window.OpenPopup((PopupCallbackParameters par) =>
				{
					if (par.CallbackType == PopupCallbackType.Accepted)
					{
						// On success the handlers are told that three boosters were bought.
						if (MonoSingleton<GameController>.Instance.TryBuy3Boosters(boosterType, true, 3, null))
						{
							EventManager.Notify<IBoosterHandler>(x => x.BuyBooster(boosterType, 3));
							ControlAssistant.UnlockInput();
						}
						else
							ShowBankPopup();
					}
					else
					{
						ControlAssistant.UnlockInput();
					}
					// Runs for every outcome, so the counter reflects any purchase.
					Refresh();
				}, false);
			}
			else
			{
				DeselectBooster();
			}
		}
	}

	/// <summary>
	/// Despite its name this toggles: a selected booster is deselected and an unselected one is
	/// selected. In each branch the input handler is switched before GameController's state
	/// changes.
	/// </summary>
	public void DeselectBooster ()
	{
		if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.CrossRocket))
		{
			ControlAssistant.main.SwitchContext(Core.InputModule.Handlers.DefaultHandlerVisitor.GetInstance());
			MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.CrossRocket);
			// SwitchTaskPanel picks its direction from the progress panel's visibility, not from
			// selection, so the two stay in step only if they start that way.
			SwitchTaskPanel();
			ActiveBaseElements(false);
		}
		else
		{
			ControlAssistant.main.SwitchContext(Core.InputModule.Handlers.CrossRocketBoosterHandlerVisitor.GetInstance());
			MonoSingleton<GameController>.Instance.SelectBooster(BoosterType.CrossRocket);
			SwitchTaskPanel();
			ActiveBaseElements(true);
		}
		// Refresh after the toggle updates the highlight, blur and icons to the new selection
		// state.
		Refresh();
	}

	private void ShowBankPopup()
	{
		ControlAssistant.LockInput();

		// Captured by the callback. The first invocation attempts the coin purchase and sets it to
		// true whether or not coins were spent, so later invocations only unlock input.
		var isPurchased = false;

		UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
		bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
		bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, (par) =>
		{
			if (isPurchased)
			{
				ControlAssistant.UnlockInput();
				return;
			}
			var boosterType = BoosterType.CrossRocket;
			// When TrySpendCoins succeeds, three boosters are added and handlers are notified.
			int priceCoins = MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(boosterType);
			if (MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.TrySpendCoins(priceCoins))
			{
				MonoSingleton<GameController>.Instance.AddBooster(boosterType, 3);
				EventManager.Notify<IBoosterHandler>(x => x.BuyBooster(boosterType, 3));

				// Two movements are recorded: coins spent (amount equals the price) and three
				// boosters received. Both balances are read after the change.
				MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x =>
				{
					x.ProductMovements(new DTOProduct
					{
						productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
						productName = "Coins",
						movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
						product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
						amount = priceCoins,
						priceCoins = priceCoins,

						movement_source_id = "Match3",
						action = AnalyticsConstants.ProductMovementAction.Spend,
						triggerId = "BoosterCrossRocket",
						triggerSourceId = "boosters",
						product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins),
					});
				});
				MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(x =>
				{
					x.ProductMovements(new DTOProduct
					{
						productId = AnalyticsConstants.GS_PRODUCT_BOOSTER_CROSS_ROCKET_ID,
						productName = "BoosterCrossRocket",
						movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type),
						product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY,
						amount = 3,
						priceCoins = priceCoins,

						movement_source_id = "Match3",
						action = AnalyticsConstants.ProductMovementAction.Received,
						triggerId = "Coins",
						triggerSourceId = "Buy",
						product_balance = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterType),
					});
				});

				Refresh();
			}
			// Runs whether or not the coins could be spent, releasing the lock taken at the top of
			// this method.
			ControlAssistant.UnlockAllInput();

			isPurchased = true;
		}, false);
	}

	public void SwitchTaskPanel()
	{
		// The panel's last tween is killed before each 0.3 s forced show or hide, so a running
		// animation does not compete with the new one. Hints are off while the additional window
		// replaces the panel.
		if (MonoSingleton<HUDController>.Instance.ProgressPanelTrans.isElementShown)
		{
			MonoSingleton<HUDController>.Instance.ProgressPanelTrans.GetLastTween().Kill();
			MonoSingleton<HUDController>.Instance.ProgressPanelTrans.ForceHideElement(0.3f);
			if (additionalWindow != null)
			{
				additionalWindow.GetLastTween().Kill();
				additionalWindow.gameObject.SetActive(true);
				additionalWindow.ShowElement(UIAnimationMode.Default);
			}
			SessionAssistant.main.showHint = false;
		}
		else
		{
			MonoSingleton<HUDController>.Instance.ProgressPanelTrans.GetLastTween().Kill();
			MonoSingleton<HUDController>.Instance.ProgressPanelTrans.ForceShowElement(0.3f);
			if (additionalWindow != null)
			{
				additionalWindow.GetLastTween().Kill();
				additionalWindow.HideElement(UIAnimationMode.Default);
			}
			SessionAssistant.main.showHint = true;
		}
	}

	private void ActiveBaseElements(bool param)
	{
		blackImage.SetActive(param);
		mask.SetActive(param);

		// The mask follows the button's world position each time base elements are toggled.
		mask.transform.position = gameObject.transform.position;

		// Buttons are disabled when param is true and enabled when it is false.
		for (int i = 0; i < disableButtons.Count; ++i)
		{
			disableButtons[i].interactable = !param;
		}
	}

	/// <summary>
	/// Opens the coming-soon popup preset for this booster type.
	/// </summary>
	public void ShowComingSoon()
	{
		MonoSingleton<UIMainController>.Instance.GetWindow<UIComingSoonPopup>("ComingSoonPopup").SetData(BoosterType.CrossRocket).OpenWindow();
	}

	public void OnFinishLevelStart()
    {
		// A visible additional window is taken as the sign that the booster is selected, and
		// DeselectBooster toggles it off.
		if (additionalWindow.isElementShown)
		{
			DeselectBooster();
		}
	}
}
