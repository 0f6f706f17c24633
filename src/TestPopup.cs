/*
 * Runs a debug popup that groups test actions: jumping to a match-3 level, setting currency,
 * picking saves, starting FUE scenes and events, unlimited boosters, tournament cups and
 * leaderboard test data, shop A/B sorting, logging toggles and an account wipe. Start fills the
 * dropdowns, and most action handlers read the selected value from a dropdown's caption text,
 * which SetOptions overwrites on click. Captions still showing their placeholder text mean nothing
 * was chosen. OnEnable and OnDisable add and remove the toggle listeners as a pair. The tournament
 * slider and toggle handlers rely on UpdateTestData having selected a tournament window first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using BackOfficeSDK;
using DG.Tweening;
using InGameEvents;
using Match3Engine;
using Network.InGameEvents;
using CyleTra;
using Sorting;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts;
using RALSARIO.Referrals;
using RALSARIO.SmartShare;
using Object = UnityEngine.Object;

public class TestPopup : UIPopupWindow
{
	/// <summary>
	/// Each caption text below doubles as the current selection of the dropdown that follows it.
	/// </summary>
	[Header("DropDowns")] [SerializeField] public TMP_Text match3TypeText;
	public TestDropDown match3TypeDropDown;
	public TMP_Text match3KeyText;
	[SerializeField] public List<string> sceneFUENames = new List<string>();
	public TestDropDown match3KeyDropDown;
	public TMP_Text currencyText;
	public TestDropDown currencyDropDown;
	public TMP_Text savesText;
	public TestDropDown savesDropDown;
	public TMP_Text fueText;
	public TestDropDown fueDropDown;
	public TMP_Text eventText;
	public TestDropDown allEventsDropDown;
	public TMP_Text unlimBoostersText;
	public TestDropDown unlimBoostersDropDown;
	public TMP_Text tournamentCupText;
	public TMP_InputField tournamentCupInput;
	public TestDropDown tournamentCupDropDown;

	[Space(10)]
	public TestLoadSaveButton loadSaveButton;

	[SerializeField]
	private TestPopup.AssetBundleABTestController abTestControllerReference;
	private ABTestController AbTestController { get { return this.abTestControllerReference.GetSource(); } }
	public TMP_InputField match3LevelInput;
	public TMP_InputField currencyInput;
	public TMP_InputField abInput;
	public TMP_InputField coinsInput;
	public TMP_InputField maxZoomCameraInput;
	public TMP_InputField timeInput;
	public TMP_InputField boostersInput;
	public TMP_InputField serverDelayInput;
	public TMP_Text payerSegmentText;
	public TMP_Text adTestText;
	public TMP_Text shopABSliderValue;
	public Slider shopABSlider;
	public TMP_InputField refScoreInput;

	public Toggle infiniteLives;
	public Toggle DevToDevLogsToggle;
	public Toggle DorneroLogsToggle;
	public Toggle BraredexLogsToggle;
	public Toggle PerfToggle;
	public Toggle tournamentToggle;
	public Slider tournamentMinePosSlider;
	public Slider tournamentLastPosSlider;

	public TMP_Text minePosText;
	public TMP_Text lastPosText;

	public Dropdown tournamentDropdown;

	/// <summary>
	/// Filled only after the "settings_test" bundle loads; SetSaveButton searches it.
	/// </summary>
	private TextAsset[] textAssets;
	private UITournamentPopup _selectedTournamentWindow;
	public GameObject tournamentSettings;

	public List<PayerBankSegment> _segments = new List<PayerBankSegment>();
	private PayerBankSegment _currentBankSegment;
	/// <summary>
	/// Index of the "ShopItemsSorting" scenario; it stays 0 when the scenario or the controller is
	/// missing.
	/// </summary>
	private int _shopItemSortingID;

	private void Start()
	{
		// Type and key options start with fixed entries and gain each distinct type and key from
		// stored extra levels. For example, stored levels (Test, "a") and (Test, "a") give types
		// Default, Test and keys "", Test, "a".
		var additionalMatch3Datas = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels;
		var match3TypeOptions = new List<string> {"Default", "Test"};
		var match3KeyOptions = new List<string> { string.Empty, "Test" };
		var currencyOptions = new List<string>(Enum.GetNames(typeof(SoftCurrencyType)));
		var unlimBoostersOptions = new List<string> { "Lightning", "TwoBombs", "DynamiteAndLightning" };

		if (AbTestController != null) {
			for (int i = 0; i < AbTestController.scenarios.Count; i++) {
				ABTestController.Scenario scenario = AbTestController.scenarios[i];
				if (scenario.ID.Equals("ShopItemsSorting")) {
					this._shopItemSortingID = i;
					break;
				}
			}
		}

		for (int i = 0; i < additionalMatch3Datas.Count; i++)
		{
			var data = additionalMatch3Datas[i];
			var match3Type = data.type.ToString();
			var match3Key = data.key;
			if (!match3TypeOptions.Contains(match3Type))
			{
				match3TypeOptions.Add(match3Type);
			}

			if (!match3KeyOptions.Contains(match3Key))
			{
				match3KeyOptions.Add(match3Key);
			}
		}

		// These dropdowns have no callback; picking an option only updates its caption for later
		// handlers.
		match3TypeDropDown.SetOptions(match3TypeOptions, match3TypeText);
		match3KeyDropDown.SetOptions(match3KeyOptions, match3KeyText);
		currencyDropDown.SetOptions(currencyOptions, currencyText);
		unlimBoostersDropDown.SetOptions(unlimBoostersOptions, unlimBoostersText);
		tournamentCupDropDown.SetOptions(MonoSingleton<GameController>.Instance.CupController.GetIds(), tournamentCupText);
		var savesOptions = new List<string>();

		// The saves list is filled asynchronously when the bundle is ready. Assets with the same
		// name appear once, and SetSaveButton then uses the first asset with that name.
		MonoSingleton<AssetBundlesLoader>.Instance.LoadAssetBundleWithCallback("settings_test", false,
			() =>
			{
				textAssets = MonoSingleton<AssetBundlesLoader>.Instance
					.GetBundleAssetByName<ObjectArraySO>("settings_test", "Saves", true)
					.array
					.Cast<TextAsset>().ToArray();

				for (var i = 0; i < textAssets.Length; i++)
				{
					var asset = textAssets[i];
					if (!savesOptions.Contains(asset.name))
					{
						savesOptions.Add(asset.name);
					}
				}

				savesDropDown.SetOptions(savesOptions, savesText, () => { SetSaveButton(); });
			});

		fueDropDown.SetOptions(sceneFUENames, fueText);
		if (infiniteLives)
		{
			infiniteLives.isOn = MonoSingleton<GameController>.Instance.IsInfiniteLives;
		}

		var eventList = MonoSingleton<AssetBundlesLoader>.Instance.GetSpecialEventsSettings();
		var names = new List<string>();
		foreach (var eventItem in eventList.items)
		{
			names.Add(eventItem.id);
		}

		// Choosing an event id starts it immediately through StartEvent.
		allEventsDropDown.SetOptions(names, eventText, () => { StartEvent(eventText.text); });
		UpdateTestData();
	}

	/// <summary>
	/// Start and end are the current time times 1000, with end 3600 units later before scaling. For
	/// example, a current time of 100 gives a start of 100000 and an end of 3700000.
	/// </summary>
	private void StartEvent(string id)
	{
		var eventData = new Network.InGameEvents.EventData();
		eventData.id = id;
		eventData.start = DateTimeUtils.GetCurrentTime() * 1000;
		eventData.end = (DateTimeUtils.GetCurrentTime() + 3600) * 1000;
		MonoSingleton<GameController>.Instance.EventController.AddEvent(eventData);

		MonoSingleton<GameController>.Instance.EventController.GetByKey(id);

		MonoSingleton<GameController>.Instance.EventController.StartEvents();
	}

	private void OnEnable()
	{
		// Toggles are synced before listeners are added, and OnDisable removed the previous ones,
		// so these assignments do not trigger the setters.
		MonoSingleton<AnalyticsController>.Instance.Call<DorberoBackOfficeController>(x =>
		{
			DorneroLogsToggle.isOn = x.LogEnable;
		});

		MonoSingleton<AnalyticsController>.Instance.Call<BraredexBackofficeAnalyticsController>(x =>
		{
			BraredexLogsToggle.isOn = x.LogEnable;
		});

		// A missing preference reads as 0, so the toggle starts off.
		PerfToggle.isOn = PlayerPrefs.GetInt("PerformanceMonitor") == 1;

		DevToDevLogsToggle.onValueChanged.AddListener(SetDevToDevLogs);
		DorneroLogsToggle.onValueChanged.AddListener(SetDorneroLogs);
		BraredexLogsToggle.onValueChanged.AddListener(SetBraredexLogs);
		PerfToggle.onValueChanged.AddListener(OpenPerformanceMonitor);
	}

	private void OnDisable()
	{
		DevToDevLogsToggle.onValueChanged.RemoveListener(SetDevToDevLogs);
		DorneroLogsToggle.onValueChanged.RemoveListener(SetDorneroLogs);
		BraredexLogsToggle.onValueChanged.RemoveListener(SetBraredexLogs);
		PerfToggle.onValueChanged.RemoveListener(OpenPerformanceMonitor);
	}

	/// <summary>
	/// Only stores the preference; no live controller is changed here.
	/// </summary>
	public void SetDevToDevLogs(bool isOn)
	{
		PlayerPrefs.SetInt("Dev2DevLogs", isOn ? 1 : 0);
	}

	/// <summary>
	/// Applies the flag to the live controller and also persists it.
	/// </summary>
	public void SetDorneroLogs(bool isOn)
	{
		MonoSingleton<AnalyticsController>.Instance.Call<DorberoBackOfficeController>(x =>
		{
			x.LogEnable = isOn;
		});

		PlayerPrefs.SetInt("DorberoLogs", isOn ? 1 : 0);
	}

	public void SetBraredexLogs(bool isOn)
	{
		MonoSingleton<AnalyticsController>.Instance.Call<BraredexBackofficeAnalyticsController>(x =>
		{
			x.LogEnable = BraredexLogsToggle.isOn;
		});

		MonoSingleton<AnalyticsController>.Instance.Call<CyleTraController>(x =>
		{
			x.LogEnable = BraredexLogsToggle.isOn;
		});

		PlayerPrefs.SetInt("BraredexLogs", isOn ? 1 : 0);
	}

	/// <summary>
	/// Persists the state so OnEnable can restore the toggle next time.
	/// </summary>
	public void OpenPerformanceMonitor(bool isOn)
	{
		if (isOn)
		{
			MonoSingleton<UIMainController>.Instance.GetWindow("PerformanceMonitor").OpenWindow();
		}
		else
		{
			MonoSingleton<UIMainController>.Instance.GetWindow("PerformanceMonitor").CloseWindow();
		}

		PlayerPrefs.SetInt("PerformanceMonitor", isOn ? 1 : 0);
	}

	public void OnInfiniteLivesToggleChanged()
	{
		MonoSingleton<GameController>.Instance.IsInfiniteLives = infiniteLives.isOn;
	}

	public void UseInfinityLives()
	{
		var time = 0;
		// A non-numeric time leaves 0 and still calls UseInfinityLives with it.
		int.TryParse(timeInput.text, out time);
		MonoSingleton<GameController>.Instance.UseInfinityLives(time);
	}

	/// <summary>
	/// Opens the team window when the player has a team and the info popup otherwise, then closes
	/// this popup.
	/// </summary>
	public void OpenTeams()
	{
		UIBaseWindow windowToOpen;
		if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
		{
			windowToOpen = MonoSingleton<UIMainController>.Instance.GetWindow<UITeamWindow>("TeamWindow");
		}
		else
		{
			windowToOpen = MonoSingleton<UIMainController>.Instance.GetWindow<Teams.UITeamInfoPopup>("TeamInfoPopup");
		}
		windowToOpen.OpenWindow();
		ClosePopupAccepted();
	}

	public void SetLevel()
	{
		// The captions still hold their placeholder text until an option is clicked.
		if (match3KeyText.text == "Match3Key" || match3TypeText.text == "Match3Type")
		{
			return;
		}

		var value = 0;
		int.TryParse(match3LevelInput.text, out value);
		// Enum.Parse throws when the type caption is not a Match3Type name.
		var match3Type = (Match3Type) Enum.Parse(typeof(Match3Type), match3TypeText.text);
		var match3key = match3KeyText.text;
		var match3Data = MonoSingleton<StorageController>.Instance.Progress.additionalMatch3Levels
			.Find(x => x.type == match3Type && x.key == match3key);

		// Updates the stored entry for this type and key if there is one; otherwise only the type
		// with value 0 writes the main Match3Level. Any other type stores nothing but still starts
		// below.
		if (match3Data != null)
		{
			match3Data.level = value;
		}
		else if ((int) match3Type == 0)
		{
			MonoSingleton<StorageController>.Instance.Progress.Match3Level = value;
		}

		match3LevelInput.text = string.Empty;

		var settingsWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UISettingsWindow>("Settings");
		settingsWindow.CloseWindow();

		var gameWindow =
			MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
		gameWindow.UpdateElements();
		// Starts the chosen level directly after the settings window is closed and the game UI
		// refreshed.
		gameWindow.OnStartMatch3ButtonClick(match3Type, match3key, value, 0);
		ClosePopupAccepted();
	}

	public void SetCurrency()
	{
		if (currencyText.text == "CurrencyType")
		{
			return;
		}

		// Options come from the enum names, so any chosen caption parses.
		var softCurrencyType = (SoftCurrencyType) Enum.Parse(typeof(SoftCurrencyType), currencyText.text);
		var value = 0;
		int.TryParse(currencyInput.text, out value);
		MonoSingleton<GameController>.Instance.SetCurrency(value, softCurrencyType);
	}

	public void AddCupPoints()
	{
		var cupId = tournamentCupText.text;
		var points = 0;
		int.TryParse(tournamentCupInput.text, out points);
		// A non-numeric or non-positive amount leaves points at 0 or below, and nothing is added.
		if (points > 0)
		{
			MonoSingleton<GameController>.Instance.CupController.AddPoints(cupId, points);
		}
	}

	public void RestCupPoints()
	{
		var cupId = tournamentCupText.text;
		MonoSingleton<GameController>.Instance.CupController.ClearCupProgress(cupId);
	} 

	public void SetABGroup()
	{
		// Stores the raw input text as the group id without validation.
		MonoSingleton<StorageController>.Instance.data.abData.groupId = abInput.text;
	}

	public void SetSaveButton()
	{
		// Matches the asset by the exact caption text; nothing changes when the bundle has not
		// loaded or no name matches.
		var asset = textAssets.FirstOrDefault(x => x.name.Equals(savesText.text));
		if (asset != null)
		{
			loadSaveButton.SetSave(asset);
		}
	}

	public void SetSceneFUE()
	{
		MonoSingleton<UIMainController>.Instance.GetWindow<UISettingsWindow>("Settings").CloseWindow();
		MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ShowBottomElements();
		var fueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
		fueWindow.LoadFUE(fueText.text);
		fueWindow.OpenWindow();
		ClosePopupAccepted();
	}

	public void UpdateTestData()
	{
		string selectedWindowID = tournamentDropdown.options[tournamentDropdown.value].text;

		// Option 0 means no tournament and hides the settings; any other option's text is used as
		// the window id, and the window's current test values are copied into the controls.
		if (tournamentDropdown.value > 0)
		{
			tournamentSettings.SetActive(true);
			_selectedTournamentWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentPopup>(selectedWindowID);

			tournamentToggle.isOn = _selectedTournamentWindow.useTestData;
			tournamentMinePosSlider.value = _selectedTournamentWindow.minePos;
			tournamentLastPosSlider.value = _selectedTournamentWindow.lastPos;
		}
		else
		{
			tournamentSettings.SetActive(false);
		}
	}

	public void UpdateMinePosSliderValue()
	{
		minePosText.text = string.Format("minePos {0}", tournamentMinePosSlider.value);
		// Floors the slider value, so 3.7 becomes position 3.
		_selectedTournamentWindow.minePos = Mathf.FloorToInt(tournamentMinePosSlider.value);
	}

	public void UpdateLastPosSliderValue()
	{
		lastPosText.text = string.Format("lastPos {0}", tournamentLastPosSlider.value);
		_selectedTournamentWindow.lastPos = Mathf.FloorToInt(tournamentLastPosSlider.value);
	}

	public void UseTestDataLB()
	{
		_selectedTournamentWindow.useTestData = tournamentToggle.isOn;
	}

	public void UpdateABLimitSliderValue()
	{
		shopABSliderValue.text = shopABSlider.value.ToString();
		// Overwrites the first variant of the scenario found in Start with the floored slider
		// value.
		AbTestController.scenarios[this._shopItemSortingID].varians[0] = Mathf.FloorToInt(shopABSlider.value);
	}

	public void UpdateABShopInfo()
	{
		shopABSlider.value = AbTestController.scenarios[this._shopItemSortingID].varians[0];
		if (this._segments != null && this._segments.Count > 0){
			// Picks the first segment whose IsActive returns true.
			this._currentBankSegment = this._segments.FirstOrDefault(seg => seg.IsActive());
		}

		payerSegmentText.text = $"Your pay segment: {this._currentBankSegment.Id}";
		adTestText.text = $"Your test segment: {this.GetABTestGroup()}";
	}

	public void ResetAllFUE()
	{
		MonoSingleton<StorageController>.Instance.data.fueData.ResetAllFue();
	}

	public void SetMaxCameraZoom()
	{
		// An empty field is ignored; after a successful set the field is cleared.
		if (string.IsNullOrEmpty(maxZoomCameraInput.text))
		{
			return;
		}

		CameraController.Instance.maxOrthographicSize = float.Parse(maxZoomCameraInput.text);
		maxZoomCameraInput.text = string.Empty;
	}

	public void ClearKey()
	{
		GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
	}

	/// <summary>
	/// Asks the server to remove the user for this device id. Only after the response arrives are
	/// PlayerPrefs and the keychain wiped and the app force-crashed, so the next launch starts as a
	/// new player.
	/// </summary>
	public void NewGame()
	{
		var source = new JSONObject();
		source.AddFieldEscaped("deviceId", AppUtils.GetDeviceId());
		var request = new GameServerPostRequest<string, CheckResponse>();
		request.path = "tools.remove.user";
		request.postData = source.ToString();
		request.callback = delegate(CheckResponse x)
		{
			PlayerPrefs.DeleteAll();
			GlobalStorageController.Instance.LocalStorage.ClearKeyChain();
			Application.ForceCrash(0);
		};
		MonoSingleton<GameServerAPI>.Instance.Post<string, CheckResponse>(0f, request, null, GameServerAuthType.Session);
	}

	public void StartEvent()
	{
	}

	public void TestTournamentLeaderBoard()
	{
	}

	public void SetUnlimitedBooster()
	{
		// Needs both a booster caption and an amount; parse failures are logged and not rethrown.
		if (string.IsNullOrEmpty(unlimBoostersText.text) || string.IsNullOrEmpty(boostersInput.text))
		{
			return;
		}

		try
		{
			var boosterType = (BoosterType) Enum.Parse(typeof(BoosterType), unlimBoostersText.text);
			MonoSingleton<GameController>.Instance.ActivateUnlimBooster(boosterType, int.Parse(boostersInput.text));
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void ResetUnlimitedBooster()
	{
		if (string.IsNullOrEmpty(unlimBoostersText.text))
		{
			return;
		}

		try
		{
			var boosterType = (BoosterType) Enum.Parse(typeof(BoosterType), unlimBoostersText.text);
			MonoSingleton<GameController>.Instance.ResetUnlimitedBooster(boosterType);
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public void ResetAllUnlimitedBoosters()
	{
		MonoSingleton<GameController>.Instance.ResetAllUnlimitedBoosters();
	}

	public void SetServerDelay()
	{
		if (string.IsNullOrEmpty(serverDelayInput.text))
		{
			return;
		}

		// int.Parse throws on non-numeric text, which is not caught here.
		GameServer.Instance.ServerDelay = int.Parse(serverDelayInput.text);
	}

	/// <summary>
	/// A variant above 0 reports "B"; variant 0 or below, or a missing controller, reports "A".
	/// </summary>
	private string GetABTestGroup()
	{
		ABTestController controller = ResourceManager.GetABTestController();
		if (controller)
		{
			int randID = controller.GetVariant("ShopItemsSorting");
			if (randID > 0)
			{
				return "B";
			}
		}

		return "A";
	}

	public void ShareLink()
	{
		var url = "https://storage.example/files/button_teams_before_player_in_team.png";
		var title = "My title";
		var message = "My description";
		SmartShareManager.GetInstance().ShareShortLink("BODY", url, title, message, null);
	}

	public void SetReferralScore()
	{
		var referralsManager = RefferalsManager.GetInstance();
		var value = int.Parse(refScoreInput.text);
		// Only the fifth argument carries the parsed score; every other argument is null or
		// int.MinValue.
		referralsManager.SaveUser(null, null, int.MinValue, int.MinValue, value, int.MinValue, null, int.MinValue, null, null, null, null, null);
	}
	
	/// <summary>
	/// A non-generic subclass gives the serialized reference field a concrete type.
	/// </summary>
	[Serializable]
	private class AssetBundleABTestController : AssetBundleObject<ABTestController>
	{
	}
}
