/*
 * Pre-level window for a match-3 level. OpenWindow fills the title, rebuilds the task list,
 * refreshes the booster elements, may show a first-use tutorial, opens the window and reports the
 * opened level to analytics. Booster buttons either show a coming-soon popup, offer a purchase, or
 * toggle the booster's selection on the GameController. A failed purchase closes this window and
 * opens the bank popup, whose callback reopens the window with the same fromMatch3 flag.
 * fromMatch3 also decides whether closing quits the running match-3 level or returns to the game
 * HUD.
 */
using System.Collections.Generic;
using System.Linq;

using Match3Engine;
using Match3Engine.Core.EventSystem;

using TMPro;

using UnityEngine;
using UnityEngine.SceneManagement;

public class UIMatch3TaskWindow : UIBaseWindow
{
	public TMP_Text LevelNum;

	public RectTransform LevelTasksContainer;

	public GameObject LevelTaskTemplate;

	public List<UIBoosterElement> boosterElements;

	protected bool fromMatch3;

	[Header("Analytics")]
	[Constants("BuyIapSourceTypes")]
	public IntConstant buySourceTypeId;

	[Constants("BuyIapSources")]
	public IntConstant buySourceId;

	private Dictionary<BoosterType, int> boughtBoostersBeforeLvl = new Dictionary<BoosterType, int>();

	public void OpenWindow(bool fromMatch3 = false)
	{
		this.fromMatch3 = fromMatch3;
		Match3Type match3Type = LevelLoadController.Match3Type;
		string levelKey = LevelLoadController.LevelKey;
		int currentLevel = LevelLoadController.CurrentLevel;
		int currentOverrideLevel = LevelLoadController.CurrentOverrideLevel;
		int maxLevel = ResourceManager.GetGameSettings().GetMaxMatch3Level(match3Type, levelKey) - 1;
		if (LevelLoadController.Match3Type == Match3Type.Default || LevelLoadController.Match3Type == Match3Type.Additional)
		{
			// A non-zero override level is shown instead of the current one, e.g. override 0 and
			// current 12 shows 12.
			LevelNum.text = string.Format(Language.Get("TasksForLevelWindow.TitleFmt", "Common"), (currentOverrideLevel != 0) ? currentOverrideLevel : currentLevel);
		}
		else
		{
			// The last configured level index serves as the step count, e.g. a max of 6 gives 5.
			// The title then shows the current level with 5, and falls back to the plain level
			// title when the count is 0 or less.
			int stepCount = ResourceManager.GetGameSettings().GetMaxMatch3Level(LevelLoadController.Match3Type, LevelLoadController.LevelKey) - 1;
			LevelNum.text = ((stepCount > 0) ? string.Format(Language.Get("PopupTitle.LevelStep", "Match3"), currentLevel, stepCount) : string.Format(Language.Get("TasksForLevelWindow.TitleFmt", "Common"), (currentOverrideLevel != 0) ? currentOverrideLevel : currentLevel));
		}
		SetTasks();
		UpdateBoosters();
		CheckForFUE();
		base.OpenWindow();
		DTOLevel data = new DTOLevel
		{
			levelId = currentLevel,
			type = match3Type,
			key = levelKey
		};
		// A/B fields are filled only when both a group id and a variant are present.
		if (!string.IsNullOrEmpty(LevelLoadController.CurrentABGroupId) && LevelLoadController.CurrentABVariant != null)
		{
			data.isABLevel = true;
			data.ABGroupName = LevelLoadController.CurrentABGroupId;
			data.ABVariant = LevelLoadController.CurrentABVariant.id;
		}
		MonoSingleton<AnalyticsController>.Instance.Call<ILevelHandler>(delegate(ILevelHandler x)
		{
			x.LevelOpened(data);
		});
	}

	private void SetTasks()
	{
		// Old task entries are destroyed before new ones are cloned from the template; each task
		// value's Key is passed to SetIcon and its Value to SetData.
		foreach (Transform item in LevelTasksContainer)
		{
			Transform transform = item;
			Object.Destroy(transform.gameObject);
		}
		int currentLevel = LevelLoadController.CurrentLevel;
		Dictionary<string, KeyValuePair<int, int>> levelTasks = LevelLoadController.GetLevelTasks(currentLevel);
		if (levelTasks != null)
		{
			foreach (KeyValuePair<string, KeyValuePair<int, int>> task in levelTasks)
			{
				GameObject gameObject = Object.Instantiate(LevelTaskTemplate, LevelTasksContainer, false);
				UICollectTaskInfo component = gameObject.GetComponent<UICollectTaskInfo>();
				component.SetIcon(task.Value.Key);
				component.SetData(task.Value.Value);
			}
		}
	}

	public override void CloseWindow()
	{
		// When the next button is used and the window came from match-3, closing quits the level
		// instead of showing the game HUD.
		if (ResourceManager.GetGameSettings().useNextButtonInMatch3 && fromMatch3)
		{
			if (MonoSingleton<GameController>.HasInstance)
			{
				MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
				MonoSingleton<GameController>.Instance.QuitMatch3Level();
			}
			base.CloseWindow();
			return;
		}
		if (MonoSingleton<GameController>.HasInstance)
		{
			MonoSingleton<GameController>.Instance.ClearSelectedBoosters();
		}
		if (MonoSingleton<UIMainController>.Instance.HasWindow("GameUI"))
		{
			UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
			if (window != null)
			{
				window.ShowHUD();
			}
		}
		base.CloseWindow();
	}

	public void StartLevel()
	{
		// Without a SceneLoader the match-3 scene is loaded directly and the window is not closed.
		if (MonoSingleton<SceneLoader>.Instance == null)
		{
			SceneManager.LoadScene("Match3Scene");
			return;
		}
		MonoSingleton<SceneLoader>.Instance.TryStartMatch3();
		base.CloseWindow();
	}

	public void BuyBoostA()
	{
		OnBoosterButtonClick(BoosterType.TwoBombs);
	}

	public void BuyBoostB()
	{
		OnBoosterButtonClick(BoosterType.Lightning);
	}

	public void BuyBoostC()
	{
		OnBoosterButtonClick(BoosterType.DynamiteAndLightning);
	}

	public void OnBoosterButtonClick(BoosterType type)
	{
		if (!MonoSingleton<GameController>.HasInstance)
		{
			return;
		}
		// A locked booster shows a coming-soon popup, and an empty stock with no active unlimited
		// booster opens the buy popup; otherwise the click toggles selection.
		if (MonoSingleton<GameController>.Instance.IsBoosterLocked(type))
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIComingSoonPopup>("ComingSoonPopup").SetData(type).OpenWindow();
		}
		else if (MonoSingleton<GameController>.Instance.GetBoosterCount(type) == 0 && !MonoSingleton<GameController>.Instance.IsActiveUnlimitedBooster(type))
		{
			MonoSingleton<UIMainController>.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster").SetData(type, MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(type)).OpenPopup(delegate(PopupCallbackParameters par)
			{
				ProcessBuyPopupCallback(type, par);
			});
		}
		else
		{
			if (MonoSingleton<GameController>.Instance.IsBoosterSelected(type))
			{
				MonoSingleton<GameController>.Instance.DeselectBooster(type);
			}
			else
			{
				MonoSingleton<GameController>.Instance.SelectBooster(type);
			}
			UpdateBoosters();
		}
	}

	private void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
	{
		if (!MonoSingleton<GameController>.HasInstance)
		{
			return;
		}
		if (par.CallbackType == PopupCallbackType.Accepted)
		{
			// Only these three types are bought here; a declined popup or any other type only
			// refreshes the elements.
			if (booster == BoosterType.TwoBombs || booster == BoosterType.Lightning || booster == BoosterType.DynamiteAndLightning)
			{
				if (MonoSingleton<GameController>.Instance.TryBuy3Boosters(booster, fromMatch3: false))
				{
					// After a successful buy, the post-purchase count is stored per booster,
					// handlers are told three were bought, and the booster is selected.
					if (!boughtBoostersBeforeLvl.ContainsKey(booster))
					{
						boughtBoostersBeforeLvl.Add(booster, MonoSingleton<GameController>.Instance.GetBoosterCount(booster));
					}
					else
					{
						boughtBoostersBeforeLvl[booster] = MonoSingleton<GameController>.Instance.GetBoosterCount(booster);
					}
					EventManager.Notify<IBoosterHandler>(delegate(IBoosterHandler x)
					{
						x.BuyBooster(booster, 3);
					});
					MonoSingleton<GameController>.Instance.SelectBooster(booster);
				}
				else
				{
					// A failed buy marks the bank popup as an unintended open before ShowBankPopup
					// opens it.
					UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
					bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
					ShowBankPopup(booster);
				}
			}
		}
		UpdateBoosters();
	}

	private void ShowBankPopup(BoosterType booster)
	{
		// The flag is copied before closing because the reopen callback needs it. In the
		// next-button case the base close is used so the match-3 level is not quit.
		bool wasFromMatch3 = fromMatch3;
		if (ResourceManager.GetGameSettings().useNextButtonInMatch3 && wasFromMatch3)
		{
			base.CloseWindow();
		}
		else
		{
			CloseWindow();
		}
		MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup").OpenPopup(buySourceTypeId, buySourceId, booster.ToString(), delegate
		{
			OpenWindow(wasFromMatch3);
		});
	}

	public void UpdateBoosters()
	{
		// Elements refresh only while a GameController exists.
		if (MonoSingleton<GameController>.HasInstance)
		{
			foreach (UIBoosterElement boosterElement in boosterElements)
			{
				boosterElement.UpdateElement();
			}
		}
	}

	private UIBoosterElement GetBoosterElementByType(BoosterType type)
	{
		foreach (UIBoosterElement boosterElement in boosterElements)
		{
			if (boosterElement.boosterType == type)
			{
				return boosterElement;
			}
		}
		return null;
	}

	private void CheckForFUE()
	{
		// If the current level unlocks a new booster whose tutorial is scheduled, the schedule is
		// cleared and the tutorial window is opened, provided that window has that key.
		if (MonoSingleton<GameController>.Instance.BoostersSettings.IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out var booster))
		{
			string unlockBoosterFUEKey = MonoSingleton<GameController>.Instance.FUE.GetUnlockBoosterFUEKey(booster);
			if (!MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled(unlockBoosterFUEKey))
			{
				return;
			}
			MonoSingleton<GameController>.Instance.FUE.ClearScheduledFUE(unlockBoosterFUEKey);
			UIGameFUEWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			if ((bool)window && window.HasFUE(unlockBoosterFUEKey))
			{
				window.OpenWindow();
				window.LoadFUE(unlockBoosterFUEKey);
			}
		}
		else if (!ResourceManager.GetGameSettings().autoSelectUnlimBoosters && boosterElements.Any(delegate(UIBoosterElement x)
		{
			return MonoSingleton<GameController>.Instance.IsActiveUnlimitedBooster(x.boosterType);
		}))
		{
			// Reached when no new booster unlocks, unlimited boosters are not auto-selected and
			// any element's unlimited booster is active; a scheduled key means the tutorial was
			// already shown.
			if (MonoSingleton<GameController>.Instance.FUE.IsFUEScheduled("unlock_unlim_booster"))
			{
				return;
			}
			UIGameFUEWindow fueWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
			// The tutorial opens only once this window is fully open; scheduling the key at once
			// makes later opens return early above.
			InvokeHelper.Invoke(delegate
			{
				fueWindow.OpenWindow();
				fueWindow.LoadFUE("unlock_unlim_booster");
			}, new WaitUntil(IsWindowCompletelyOpen));
			MonoSingleton<GameController>.Instance.FUE.ScheduleFUE("unlock_unlim_booster");
		}
	}
}
