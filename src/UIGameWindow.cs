/*
 * Drives the main game screen's HUD: the hearts, currency and match-3 level readouts, the bottom
 * and top button groups, and the buttons that open popups or start a match-3 level. It subscribes
 * to GameController events when the window is created and removes those handlers on destroy, so
 * the counters refresh whenever hearts, currencies, stars or loaded progress change. Most button
 * handlers fetch a named window from UIMainController, open it, and hide part of the HUD. Many of
 * them pass a callback that shows the HUD again once the popup closes. Starting a level stores its
 * parameters in LevelLoadController's static fields, and OpenMatch3Window reads them back.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Tools;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIGameWindow : UISimpleWindow, ILocalize, IUIDisableAutoClose
{
	/// <summary>
	/// Signature for the static OnAnimationsCompleted event, which AnimationsCompleted raises once
	/// and then clears.
	/// </summary>
	public delegate void ProgressAnimationsCallBack();

	/// <summary>
	/// Reset to 0 by PlayCoinAnimation once the coin reward animation has been started.
	/// </summary>
	public static int LastMoneyChange;

	/// <summary>
	/// Reset to 0 by PlayStarAnimation once the star reward animation has been started.
	/// </summary>
	public static int LastKeysChange;

	public List<GameObject> cloudManagers = new List<GameObject>();

	public TMP_Text heartsCountTextElement;

	public TMP_Text heartsTimerTextElement;

	public TMP_Text heartsFullTextElement;

	public TMP_Text levelMatch3TextElement;

	public Image infinityLivesIcon;

	public UIUpdater timerUpdater;

	public UIDialogueBubble dialogueBubble;

	public UIBubbles bubbles;

	public UIElementBaseAnimation journalButtonAnimation;

	public UIElementBaseAnimation match3LevelButtonAnimation;

	public UIElementBaseAnimation topElementsAnimation;

	public UIBlackoutScreen blackoutScreen;

	public UINotificationsPanel notificationsPanel;

	public UIEventNotificationController eventNotificationController;

	public UIBuildingIconsContainer iconsContainer;

	public UIQuestNotification questNotification;

	/// <summary>
	/// Google Play button; UpdateElements shows it only when GameSettings.googlePlayButton is set.
	/// </summary>
	[SerializeField]
	private GameObject _gpButton;

	public GameObject hudElements;

	public GameObject additionalMatch3Play;

	public GameObject sharingButton;

	public Transform anchorJournalButton;

	public Transform anchorDefaultButton;

	public Transform anchorAdditionalButton;

	/// <summary>
	/// Filled in OnGameStart; stays null until GameController.OnGameReady has fired.
	/// </summary>
	private GameSettings settings;

	private bool _isBottomElementsShown = true;

	public UICurrencyController currencyController;

	[Header("Analytics")]
	[Constants("BuyIapSourceTypes")]
	public IntConstant buySourceTypeId;

	[Constants("BuyIapSources")]
	public IntConstant buySourceId;

	/// <summary>
	/// Static subscribers are cleared after each raise, so a handler runs at most once per
	/// subscription.
	/// </summary>
	public static event ProgressAnimationsCallBack OnAnimationsCompleted;

	/// <summary>
	/// Each handler attached here has a matching removal in OnDestroy. OnGameReady is a static
	/// event, so it is subscribed separately from the instance events.
	/// </summary>
	protected override void CreateWindow()
	{
		base.CreateWindow();
		MonoSingleton<GameController>.Instance.ProgressLoaded += OnProgressLoaded;
		MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;
		MonoSingleton<GameController>.Instance.CoinsChanged += OnCoinsChanged;
		// Both events use the OnCoinsChanged method group; each resolves to whichever overload
		// matches that event's delegate type, either the per-type or the coins-only handler.
		MonoSingleton<GameController>.Instance.OnCurrencyChanged += OnCoinsChanged;
		MonoSingleton<GameController>.Instance.StarsChanged += OnStarsChanged;
		MonoSingleton<GameController>.Instance.OnIsInfiniteLivesChange += OnInfiniteLivesChanged;
		MonoSingleton<GameController>.Instance.OnSoftReset += UpdateElements;
		MonoSingleton<GameController>.Instance.OnUpdateCurrencyChanged += UpdateCurrencysCount;
		GameController.OnGameReady += OnGameStart;
	}

	private void OnGameStart()
	{
		settings = MonoSingleton<GameController>.Instance.GameSettings;
		sharingButton.SetActive(settings.sharingSettings.enableNativeShare);
		UpdateElements();
	}

	/// <summary>
	/// The static OnGameReady handler is always removed. The instance handlers are removed only
	/// while a GameController still exists, which avoids touching a singleton that has already been
	/// torn down.
	/// </summary>
	private void OnDestroy()
	{
		GameController.OnGameReady -= OnGameStart;
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ProgressLoaded -= OnProgressLoaded;
			MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
			MonoSingleton<GameController>.Instance.CoinsChanged -= OnCoinsChanged;
			MonoSingleton<GameController>.Instance.StarsChanged -= OnStarsChanged;
			MonoSingleton<GameController>.Instance.OnCurrencyChanged -= OnCoinsChanged;
			MonoSingleton<GameController>.Instance.OnIsInfiniteLivesChange -= OnInfiniteLivesChanged;
			MonoSingleton<GameController>.Instance.OnUpdateCurrencyChanged -= UpdateCurrencysCount;
			MonoSingleton<GameController>.Instance.OnSoftReset -= UpdateElements;
		}
	}

	/// <summary>
	/// Escape on the main screen never closes this window; it asks about quitting the game instead.
	/// </summary>
	public override void TryCloseWindowByEscapeButton()
	{
		MonoSingleton<UIMainController>.Instance.ShowQuitGameWindow();
	}

	/// <summary>
	/// Refreshes the arrow tooltip and shows the extra match-3 play button only when the journal
	/// reports any animal area unlocked. If that button is not assigned, only the tooltip check
	/// runs.
	/// </summary>
	public void UpdateMatch3Button()
	{
		MonoSingleton<UIMainController>.Instance.GetWindow<UIArrowTooltipPopup>("ArrowTooltip").CheckState();
		if (!(additionalMatch3Play == null))
		{
			bool active = MonoSingleton<GameController>.Instance.Journal.UnlockAnyAnimalArea();
			additionalMatch3Play.SetActive(active);
		}
	}

	/// <summary>
	/// With full hearts or infinite lives there is nothing to refill, so the info popup opens.
	/// Otherwise the player is offered more lives.
	/// </summary>
	public void OnHeartsButtonClick()
	{
		if (MonoSingleton<GameController>.Instance.GetHearts() >= MonoSingleton<GameController>.Instance.MaxHearts || MonoSingleton<GameController>.Instance.IsInfiniteLives)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UILivesPopup>("LivesPopup").OpenPopup(delegate
			{
			});
		}
		else
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIMoreLivesPopUp>("GetMoreLives").OpenWindow();
		}
	}

	/// <summary>
	/// The bank is force-opened as an intentional visit and tagged with this window's analytics
	/// source. Closing it restores both the top and bottom HUD, although only the bottom elements
	/// were hidden.
	/// </summary>
	public void OnCoinsButtonClick()
	{
		HideBottomElements();
		UIBankPopup windowBank = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
		windowBank.IsForceOpen = true;
		windowBank.windowOpenType = UIBankPopup.WindowOpenType.IntendedOpen;
		windowBank.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, delegate
		{
			ShowHUD();
		});
	}

	public void OnStarsButtonClick()
	{
		MonoSingleton<UIMainController>.Instance.GetWindow("ReceiveKeys").OpenWindow();
	}

	/// <summary>
	/// Looks for a popup specific to the currency first, for example "ReceiveCurrencyPopup"
	/// followed by the enum name. When that lookup returns null it falls back to the generic
	/// "ReceiveCurrencyPopup" and sets its currency type.
	/// </summary>
	public void OnCurrencyButtonClick(SoftCurrencyType currencyType)
	{
		string popupId = "ReceiveCurrencyPopup" + currencyType;
		UIBaseReceiveCurrencyPopup receiveCurrencyPopup = null;
		receiveCurrencyPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseReceiveCurrencyPopup>(popupId);
		if (receiveCurrencyPopup == null)
		{
			receiveCurrencyPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseReceiveCurrencyPopup>("ReceiveCurrencyPopup");
		}
		receiveCurrencyPopup.currencyType = currencyType;
		receiveCurrencyPopup.OpenWindowInQueue();
	}

	/// <summary>
	/// The bottom elements are hidden only when the settings window exists. Its close callback
	/// shows them again.
	/// </summary>
	public void OnSettingsButtonClick()
	{
		UISettingsWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UISettingsWindow>("Settings");
		if (!(window == null))
		{
			window.OpenPopup(delegate
			{
				ShowBottomElements();
			});
			HideBottomElements();
		}
	}

	/// <summary>
	/// Fills the zoo share window with localized texts from the "Zoo" sharing item. It then closes
	/// the other windows, opens the share window and hides the whole HUD.
	/// </summary>
	public void OnShareButtonClick()
	{
		UnityAction onCaptureScreenShot = null;
		SharingItem item = MonoSingleton<SharingManager>.Instance.settings.GetItem("Zoo");
		UIZooShareWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIZooShareWindow>("ZooShareWindow");
		string newTitle = Language.Get(item.title, "Facebook");
		string newSubject = Language.Get(item.subject, "Facebook");
		string newBody = Language.Get(item.body, "Facebook");
		string newPath = item.imagePath;
		window.SetData(newTitle, newSubject, newBody, newPath);
		onCaptureScreenShot = delegate
		{
			dialogueBubble.gameObject.SetActive(false);
			onCaptureScreenShot = null;
		};
		// Added to any handlers already on the window, so the dialogue bubble is hidden when the
		// screenshot is captured.
		window.onCaptureScreenShot = (UnityAction)Delegate.Combine(window.onCaptureScreenShot, onCaptureScreenShot);
		MonoSingleton<UIMainController>.Instance.AutoCloseAllWindow();
		MonoSingleton<UIMainController>.Instance.GetWindow("ZooShareWindow").OpenWindow();
		HideHUD();
	}

	/// <summary>
	/// Once connected, this shows the achievements UI. Otherwise it starts a connection attempt
	/// flagged as not manual, so achievements need a second tap after connecting.
	/// </summary>
	public void OnGpButtonClick()
	{
		if (GplayServices.Connected)
		{
			Social.Active.ShowAchievementsUI();
		}
		else
		{
			GplayServices.InitAndConnect(isManually: false);
		}
	}

	/// <summary>
	/// Default mode with an empty key; the level comes from the player's current match-3 progress.
	/// </summary>
	public void OnStartMatch3ButtonClick()
	{
		LevelLoadController.Match3Type = Match3Type.Default;
		LevelLoadController.LevelKey = string.Empty;
		LevelLoadController.CurrentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(LevelLoadController.LevelKey, LevelLoadController.Match3Type);
		LevelLoadController.CurrentOverrideLevel = 0;
		OpenMatch3Window();
	}

	/// <summary>
	/// Same as the default overload but for a given mode and key, still using the player's progress
	/// level for that pair.
	/// </summary>
	public void OnStartMatch3ButtonClick(Match3Type type, string key = "")
	{
		LevelLoadController.Match3Type = type;
		LevelLoadController.LevelKey = key;
		LevelLoadController.CurrentLevel = MonoSingleton<GameController>.Instance.GetMatch3Level(key, type);
		LevelLoadController.CurrentOverrideLevel = 0;
		OpenMatch3Window();
	}

	/// <summary>
	/// Uses an explicit level and override level and skips the max-level check, so replaying or
	/// jumping to a chosen level is never blocked by the cap.
	/// </summary>
	public void OnStartMatch3ButtonClick(Match3Type type, string key, int level, int overrideLevel = 0)
	{
		LevelLoadController.Match3Type = type;
		LevelLoadController.LevelKey = key;
		LevelLoadController.CurrentLevel = level;
		LevelLoadController.CurrentOverrideLevel = overrideLevel;
		OpenMatch3Window(checkMaxLevel: false);
	}

	/// <summary>
	/// Reads the level parameters that the OnStartMatch3ButtonClick overloads wrote into
	/// LevelLoadController. It does nothing while an ActionManager sequence is running.
	/// </summary>
	private void OpenMatch3Window(bool checkMaxLevel = true)
	{
		if (MonoSingleton<ActionManager>.Instance.IsRunning)
		{
			return;
		}
		UIBaseWindow window = MonoSingleton<UIMainController>.Instance.GetWindow("Journal");
		if ((bool)window)
		{
			window.CloseWindow();
		}
		Match3Type match3Type = LevelLoadController.Match3Type;
		string levelKey = LevelLoadController.LevelKey;
		int currentLevel = LevelLoadController.CurrentLevel;
		int maxMatch3Level = ResourceManager.GetGameSettings().GetMaxMatch3Level(match3Type, levelKey);
		// A maximum of 0 or less means no cap is configured, which turns the check off. Example:
		// with a maximum of 50, current level 50 shows the max-level popup, and level 49 proceeds.
		if (checkMaxLevel)
		{
			checkMaxLevel = maxMatch3Level > 0;
		}
		if (checkMaxLevel && currentLevel >= maxMatch3Level)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIMaxMatch3LevelPopup>("MaxMatch3LevelPopup").OpenPopup(UIMaxMatch3LevelPopup.BlockProgressType.Level, delegate
			{
			});
		}
		else
		{
			LevelLoadController.LoadLevelBalance();
			// Complexity selects the task window variant: 0 uses "TasksForLevel", and 2 uses
			// "TasksForLevel2".
			int complexity = LevelLoadController.currLevelBalance.complexity;
			string text = ((complexity != 0) ? ("TasksForLevel" + complexity) : "TasksForLevel");
			UIMatch3TaskWindow window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIMatch3TaskWindow>(text);
			// Progress is saved before the task window opens.
			MonoSingleton<StorageController>.Instance.SaveAll();
			window2.OpenWindow(false);
			HideBottomElements();
		}
	}

	public void ShowDefaultPanel()
	{
		ShowHUD();
	}

	/// <summary>
	/// Restores the HUD only when the popup was denied; for any other result the HUD stays hidden.
	/// </summary>
	public void ShowDefaultPanel(PopupCallbackType type)
	{
		if (type == PopupCallbackType.Denied)
		{
			ShowHUD();
		}
	}

	/// <summary>
	/// The HUD is left hidden while an ActionManager sequence runs, so it does not pop back during
	/// scripted actions.
	/// </summary>
	public void ShowDefaultPaneFromQuests()
	{
		if (!MonoSingleton<ActionManager>.Instance.IsRunning)
		{
			ShowHUD();
		}
	}

	/// <summary>
	/// The cutscene takes the whole screen: both HUD groups are hidden, and the first-time-user
	/// window is closed unless it is already closed.
	/// </summary>
	public void OpenCutScene()
	{
		UICharacterDialogueWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
		window.OpenCutScene();
		HideBottomElements();
		HideTopElements();
		UIGameFUEWindow window2 = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
		if (window2 != null && window2.CurrentState != UIBaseWindow.WindowState.Closed)
		{
			window2.CloseWindow();
		}
	}

	/// <summary>
	/// The caller's callback runs first, and then the HUD is restored unless an ActionManager
	/// sequence is running.
	/// </summary>
	public void OpenCustomizeBuildingWindow(Building building, Action<PopupCallbackParameters> callback, bool freeCustomization = false)
	{
		UICustomizeBuildingWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
		window.OpenCustomizeBuildingWindow(building, delegate(PopupCallbackParameters x)
		{
			callback(x);
			ShowDefaultPaneFromQuests();
		}, freeCustomization);
		HideBottomElements();
	}

	/// <summary>
	/// The building argument is not passed on. The shop window's result is forwarded to the caller
	/// and then decides whether the HUD returns (only on Denied).
	/// </summary>
	public void OpenCustomizeShopBuildingWindow(Building building, Action<PopupCallbackType> callback, string popupName, bool freeCustomization = false)
	{
		UICustomizeBuildingShopWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UICustomizeBuildingShopWindow>(popupName);
		window.OpenBuildingShopWindow(delegate(PopupCallbackType x)
		{
			callback(x);
			ShowDefaultPanel(x);
		});
		window.OpenWindow();
		HideBottomElements();
	}

	/// <summary>
	/// Queued opening, skipped while an ActionManager sequence is running. ForceOpenJournal below
	/// opens it immediately with no such check.
	/// </summary>
	public void OpenJournal()
	{
		if (!MonoSingleton<ActionManager>.Instance.IsRunning)
		{
			HideBottomElements();
			MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindowInQueue();
		}
	}

	public void OpenSceneNavigation()
	{
		if (!MonoSingleton<ActionManager>.Instance.IsRunning)
		{
			HideBottomElements();
			MonoSingleton<UIMainController>.Instance.GetWindow<UISceneNavigationPopup>("SceneNavigationPopup").OpenWindowInQueue();
		}
	}

	public void ForceOpenJournal()
	{
		HideBottomElements();
		MonoSingleton<UIMainController>.Instance.GetWindow<UIQuestJournalWindow>("Journal").OpenWindow();
	}

	/// <summary>
	/// Sends an "Open" profile event to every profile handler before queueing the tournament popup.
	/// </summary>
	public void OpenTournamentCupPopup()
	{
		DTOTrackProfile dto = new DTOTrackProfile("Open");
		MonoSingleton<AnalyticsController>.Instance.Call(delegate(IProfileHandler x)
		{
			x.TrackProfile(dto);
		});
		MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentCupPopup>("TournamentCupPopup").OpenWindowInQueue();
	}

	/// <summary>
	/// Re-running the lives display refreshes its language-dependent texts.
	/// </summary>
	public void OnLanguageSwitch()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			OnInfiniteLivesChanged(MonoSingleton<GameController>.Instance.IsInfiniteLives);
		}
	}

	public void ShowHUD()
	{
		ShowBottomElements();
		ShowTopElements();
	}

	public void HideHUD()
	{
		HideBottomElements();
		HideTopElements();
	}

	/// <summary>
	/// Re-enables the HUD root and refreshes the match-3 button, level number and currency
	/// counters, which may have changed while it was hidden.
	/// </summary>
	public void ShowHUDElements()
	{
		hudElements.SetActive(value: true);
		UpdateMatch3Button();
		UpdateLevelMatch3();
		UpdateCurrencysCount();
	}

	public void HideHUDElements()
	{
		hudElements.SetActive(value: false);
		UpdateMatch3Button();
	}

	/// <summary>
	/// Full refresh called on game ready, on progress load and on soft reset. The currency items
	/// are regenerated before their counts are written.
	/// </summary>
	public void UpdateElements()
	{
		currencyController.GenerateCurrency();
		UpdateCurrencysCount();
		UpdateLevelMatch3();
		OnInfiniteLivesChanged(MonoSingleton<GameController>.Instance.IsInfiniteLives);
		_gpButton.SetActive(GooglePlayButton());
		UpdateMatch3Button();
	}

	private void UpdateLevelMatch3()
	{
		levelMatch3TextElement.text = MonoSingleton<GameController>.Instance.GetMatch3Level().ToString();
	}

	/// <summary>
	/// The infinity icon and the heart count are shown alternately. The timer then shows either the
	/// infinite-lives time left or the next heart recovery.
	/// </summary>
	private void OnInfiniteLivesChanged(bool infiniteLives)
	{
		infinityLivesIcon.gameObject.SetActive(infiniteLives);
		heartsCountTextElement.gameObject.SetActive(!infiniteLives);
		if (infiniteLives)
		{
			UpdateInfinityLives();
		}
		else
		{
			UpdateHeartsCount();
		}
	}

	/// <summary>
	/// The updater is stopped before being restarted with the new text callback.
	/// </summary>
	private void UpdateInfinityLives()
	{
		if (MonoSingleton<GameController>.HasInstance)
		{
			heartsFullTextElement.gameObject.SetActive(value: false);
			heartsTimerTextElement.gameObject.SetActive(value: true);
			timerUpdater.StopUpdater();
			timerUpdater.StartUpdater(delegate
			{
				heartsTimerTextElement.text = GetInfinityLivesTimeLeftString();
			});
		}
	}

	/// <summary>
	/// Below the hearts limit the recovery countdown runs. At the limit the timer stops and the
	/// "full" label replaces it.
	/// </summary>
	private void UpdateHeartsCount()
	{
		if (!MonoSingleton<GameController>.HasInstance)
		{
			return;
		}
		heartsCountTextElement.text = MonoSingleton<GameController>.Instance.GetHearts().ToString();
		if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
		{
			heartsFullTextElement.gameObject.SetActive(value: false);
			heartsTimerTextElement.gameObject.SetActive(value: true);
			timerUpdater.StopUpdater();
			timerUpdater.StartUpdater(delegate
			{
				heartsTimerTextElement.text = GetHeartRecoveryTimeLeftString();
			});
		}
		else
		{
			timerUpdater.StopUpdater();
			heartsFullTextElement.gameObject.SetActive(value: true);
			heartsTimerTextElement.gameObject.SetActive(value: false);
		}
	}

	private string GetInfinityLivesTimeLeftString()
	{
		return GetTimeFormat(MonoSingleton<GameController>.Instance.GetInfinityLivesTimeLeft());
	}

	private string GetHeartRecoveryTimeLeftString()
	{
		return GetTimeFormat(MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
	}

	/// <summary>
	/// Hours appear only when at least one full hour remains. For example, 125 seconds gives
	/// "02:05", and 3725 seconds gives "01:02:05".
	/// </summary>
	private string GetTimeFormat(int seconds)
	{
		TimeSpan timeSpan = new TimeSpan(0, 0, seconds);
		if ((int)timeSpan.TotalHours == 0)
		{
			return string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
		}
		return string.Format("{0:00}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
	}

	/// <summary>
	/// Every currency item the player does not have is hidden; the others are shown with their
	/// current amount.
	/// </summary>
	private void UpdateCurrencysCount()
	{
		foreach (KeyValuePair<int, UICurrencyItem> item in currencyController.items)
		{
			if (MonoSingleton<GameController>.Instance.HasCurrency(item.Value.type))
			{
				item.Value.gameObject.SetActive(value: true);
				item.Value.SetText(MonoSingleton<GameController>.Instance.GetCurrency(item.Value.type).ToString());
			}
			else
			{
				item.Value.gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Updates a single counter without changing its visibility, unlike UpdateCurrencysCount.
	/// </summary>
	private void UpdateCurrencyCount(SoftCurrencyType type)
	{
		currencyController.GetCurrencyItem(type).SetText(MonoSingleton<GameController>.Instance.GetCurrency(type).ToString());
	}

	private void UpdateCoinsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Coins);
	}

	private void UpdateStarsCount()
	{
		UpdateCurrencyCount(SoftCurrencyType.Stars);
	}

	private void PlayCoinAnimation()
	{
		UICurrencyItem currencyItem = currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
		Vector3 localPosition = currencyItem.GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyItem.GetIconTransform().localPosition;
		Vector3 vector = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3] { localPosition, vector, localPosition2 };
		Transform rewardedCoinsAnimation = currencyItem.transform;
		rewardedCoinsAnimation.gameObject.SetActive(value: true);
		// The path tween starts after a 1 second delay, lasts 1 second, and hides the object when
		// it finishes.
		rewardedCoinsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			rewardedCoinsAnimation.gameObject.SetActive(value: false);
		});
		LastMoneyChange = 0;
	}

	private void PlayStarAnimation()
	{
		Vector3 localPosition = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 localPosition2 = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).GetIconTransform().localPosition;
		Vector3 vector = new Vector3((localPosition2.x - localPosition.x) / 4f + localPosition.x, localPosition.y + (localPosition2.y - localPosition.y) / 2f);
		Vector3[] path = new Vector3[3] { localPosition, vector, localPosition2 };
		Transform rewardedStarsAnimation = currencyController.GetCurrencyItem(SoftCurrencyType.Stars).rewardedAnimation;
		rewardedStarsAnimation.gameObject.SetActive(value: true);
		rewardedStarsAnimation.DOLocalPath(path, 1f, PathType.CatmullRom).SetDelay(1f).OnComplete(delegate
		{
			rewardedStarsAnimation.gameObject.SetActive(value: false);
		});
		LastKeysChange = 0;
	}

	private void OnProgressLoaded(GameEventArgs args)
	{
		UpdateElements();
	}

	/// <summary>
	/// Hearts changes go through the lives display so that the icon, count and timer stay
	/// consistent.
	/// </summary>
	private void OnHeartsChanged(ValueChangedArgs<int> args)
	{
		OnInfiniteLivesChanged(MonoSingleton<GameController>.Instance.IsInfiniteLives);
	}

	private void OnCoinsChanged(SoftCurrencyType type, ValueChangedArgs<int> args)
	{
		UpdateCurrencyCount(type);
	}

	private void OnCoinsChanged(ValueChangedArgs<int> args)
	{
		UpdateCoinsCount();
	}

	private void OnStarsChanged(ValueChangedArgs<int> args)
	{
		UpdateStarsCount();
	}

	public void HideClouds()
	{
		for (int i = 0; i < cloudManagers.Count; i++)
		{
			cloudManagers[i].SetActive(value: false);
		}
	}

	public void ShowClouds()
	{
		for (int i = 0; i < cloudManagers.Count; i++)
		{
			cloudManagers[i].SetActive(value: true);
		}
	}

	/// <summary>
	/// Hides the journal and match-3 buttons, the event notifications, the notification panel and
	/// every cloud object. ShowBottomElements reverses each step.
	/// </summary>
	public void HideBottomElements()
	{
		journalButtonAnimation.HideElement();
		eventNotificationController.HideNotifications();
		match3LevelButtonAnimation.HideElement();
		notificationsPanel.gameObject.SetActive(value: false);
		HideClouds();
	}

	public void ShowBottomElements()
	{
		journalButtonAnimation.ShowElement();
		eventNotificationController.ShowNotifications();
		match3LevelButtonAnimation.ShowElement();
		notificationsPanel.gameObject.SetActive(value: true);
		ShowClouds();
	}

	private void HideTopElements()
	{
		topElementsAnimation.HideElement();
	}

	private void ShowTopElements()
	{
		topElementsAnimation.ShowElement();
	}

	/// <summary>
	/// Subscribers are cleared after being invoked, so each must subscribe again to hear the next
	/// completion.
	/// </summary>
	protected virtual void AnimationsCompleted()
	{
		if (UIGameWindow.OnAnimationsCompleted != null)
		{
			UIGameWindow.OnAnimationsCompleted();
		}
		UIGameWindow.OnAnimationsCompleted = null;
	}

	protected bool GooglePlayButton()
	{
		return MonoSingleton<GameController>.Instance.GameSettings.googlePlayButton;
	}
}
