/*
 * Shows the retry popup after a lost level, with the lives display, a pre-level booster choice and
 * the level title. OpenWindow clears the chosen boosters, syncs the lives view, subscribes to
 * infinite-lives changes, refreshes the booster elements and formats the title. CloseWindow
 * unsubscribes and clears the choice again. Booster buttons lead to OnBoosterButtonClick, which
 * toggles the selection or opens a buy window. The buy window's result goes through
 * ProcessBuyPopupCallback, which opens the bank popup when the purchase fails. Retry and the
 * advertisement button reload the current match-3 level and restore the field and HUD, while close
 * quits the level.
 */
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using System.Collections.Generic;
using Ads;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class UITryLevelAgainWindow : UIBaseWindow
{
    /// <summary>
    /// Localization keys for the lives description; OnInfinityLivesChanged picks one.
    /// </summary>
    private const string LIVES_TEXT = "TryLevelAgainWindow.Description";
    private const string LIVES_INFINITY_TEXT = "TryLevelAgainWindow.InfinityLivesDescription";

    public TMP_Text LevelNum;

    public TMP_Text livesDescription;
    public GameObject livesIcon;
    public GameObject infinityLivesIcon;

    /// <summary>
    /// Every element is refreshed by UpdateBoosters after each selection or purchase change.
    /// </summary>
    public List<UIBoosterElement> boosterElements;
    public UIAdvertisementButton adsButton;
    
    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    public override void OpenWindow()
    {
        if (GameController.HasInstance)
        {
            GameController.Instance.ClearSelectedBoosters();
        }

        // The current state is applied before subscribing, so the view is correct even if no
        // change event fires while the window is open.
        OnInfinityLivesChanged(GameController.Instance.IsInfiniteLives);

        base.OpenWindow();

        // CloseWindow removes this handler.
        GameController.Instance.OnIsInfiniteLivesChange += OnInfinityLivesChanged;

        UpdateBoosters();

        AudioAssistant.ShotWithFadeMusic("YouLose", 0.5f, 3, -3);

        // A nonzero override level number takes precedence over the current level.
        var level = LevelLoadController.CurrentOverrideLevel != 0 ? LevelLoadController.CurrentOverrideLevel : LevelLoadController.CurrentLevel;

        if (LevelLoadController.Match3Type == Match3Type.Default || LevelLoadController.Match3Type == Match3Type.Additional)
        {
            LevelNum.text = string.Format(Language.Get("PopupTitle.Level", "Match3"), level);
        }
        else
        {
            // step is the maximum level for this type and key, minus one. For example, a maximum
            // of 4 gives step 3 and the LevelStep title with the level and 3. A maximum of 1 gives
            // step 0 and the plain Level title.
            int step =
                ResourceManager.GetGameSettings().GetMaxMatch3Level(LevelLoadController.Match3Type,
                    LevelLoadController.LevelKey) - 1;

            LevelNum.text = step > 0 ? string.Format(Language.Get("PopupTitle.LevelStep", "Match3"), level, step) :
                            string.Format(Language.Get("PopupTitle.Level", "Match3"), level);
        }
    }

    public override void CloseWindow()
    {
        if (GameController.HasInstance)
        {
            GameController.Instance.ClearSelectedBoosters();
        }
        
        GameController.Instance.OnIsInfiniteLivesChange -= OnInfinityLivesChanged;

        base.CloseWindow();
    }

    /// <summary>
    /// With infinite lives, the lives icon and the ad button are hidden, the infinity icon is shown
    /// and the infinity description is used. Without them, it is the reverse.
    /// </summary>
    public void OnInfinityLivesChanged(bool isInfinityLives)
    {
        livesIcon.SetActive(!isInfinityLives);
        infinityLivesIcon.SetActive(isInfinityLives);
        adsButton.gameObject.SetActive(!isInfinityLives);
        livesDescription.text = !isInfinityLives ? Language.Get(LIVES_TEXT, "Match3") : Language.Get(LIVES_INFINITY_TEXT, "Match3");
    }

    /// <summary>
    /// Reloads the current match-3 level without checking hearts, shows the field and HUD, then
    /// closes.
    /// </summary>
    public void ButtonAdvertisementAction()
    {
        var curLevel = GameController.Instance.GetMatch3Level();

        LevelLoadController.LoadLevel(curLevel);
        
        FieldCamera.Instance.ShowField();
        
        HUDController.HideAlice(true);
        HUDController.HideAlice(false);
        HUDController.HideInventory();
        HUDController.ShowHUD();
        
        CloseWindow();
    }

    public void ButtonRetryAction()
    {
        var level = new DTOLevel
        {
            levelId = LevelLoadController.CurrentLevel,
            type = LevelLoadController.Match3Type,
            key = LevelLoadController.LevelKey
        };

        if (!string.IsNullOrEmpty(LevelLoadController.CurrentABGroupId) && LevelLoadController.CurrentABVariant != null)
        {
            level.isABLevel = true;
            level.ABGroupName = LevelLoadController.CurrentABGroupId;
            level.ABVariant = LevelLoadController.CurrentABVariant.id;
        }

        // This acts only while the window is visible. With at least one heart, it reloads the
        // current level and restores the field and HUD. With none, it only closes the window.
        if (IsWindowVisible())
        {
            if (GameController.Instance.GetHearts() >= 1)
            {
                var curLevel = GameController.Instance.GetMatch3Level();

                LevelLoadController.LoadLevel(curLevel);

                FieldCamera.Instance.ShowField();
                
                HUDController.HideAlice(true);
                HUDController.HideAlice(false);
                HUDController.HideInventory();
                HUDController.ShowHUD();
            }

            CloseWindow();
        }
    }

    public void ButtonCloseAction()
    {
        var level = new DTOLevel
        {
            levelId = LevelLoadController.CurrentLevel,
            type = LevelLoadController.Match3Type,
            key = LevelLoadController.LevelKey
        };

        if (!string.IsNullOrEmpty(LevelLoadController.CurrentABGroupId) && LevelLoadController.CurrentABVariant != null)
        {
            level.isABLevel = true;
            level.ABGroupName = LevelLoadController.CurrentABGroupId;
            level.ABVariant = LevelLoadController.CurrentABVariant.id;
        }

        // The level is quit only if the window is visible.
        if (IsWindowVisible())
        {
            GameController.Instance.QuitMatch3Level();

            CloseWindow();
        }
    }

    /// <summary>
    /// The three buy buttons map to TwoBombs, Lightning and DynamiteAndLightning, the same three
    /// types ProcessBuyPopupCallback can buy.
    /// </summary>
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
        if (!GameController.HasInstance)
            return;

        // Если бустер закрыт, то кнопка не активна.
        if (GameController.Instance.IsBoosterLocked(type))
            return;

        // Any nonzero count counts as owning the booster.
        var isHaveBoosters = GameController.Instance.GetBoosterCount(type) != 0;

        // Если бустера нет, то показыает его покупку
        if (!isHaveBoosters && !GameController.Instance.IsActiveUnlimitedBooster(type))
        {
            // The buy window opens only when the booster is neither owned nor unlimited, with its
            // price taken from the booster settings. Its result goes to ProcessBuyPopupCallback,
            // and the selection is not toggled on this path.
            var buyWindow = UIMainController.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");

            var price = GameController.Instance.BoostersSettings.GetBoosterPrice(type);
            
            buyWindow.SetData(type, price).OpenPopup(par =>
            {
                ProcessBuyPopupCallback(type, par);
            });

            return;
        }
        
        // Если бустер выбран, то во время нажатия кнопки он отменится. И наоборот
        if (GameController.Instance.IsBoosterSelected(type))
        {
            GameController.Instance.DeselectBooster(type);
        }
        else
        {
            GameController.Instance.SelectBooster(type);
        }
        
        // Refreshes the elements so they show the toggled selection.
        UpdateBoosters();
    }

    public void ShowBankPopup(BoosterType booster)
    {
        var bankWindow = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
        // The booster name is passed as the purchase source. When the bank closes, the elements
        // are refreshed and ShowAlice(false) undoes the HideAlice(false) call below.
        bankWindow.OpenPopup(buySourceTypeId, buySourceId, booster.ToString(), x =>
        {
            UpdateBoosters();
            
            HUDController.ShowAlice(false);
        });

        HUDController.HideAlice(false);
    }

    public void UpdateBoosters()
    {
        if(GameController.HasInstance)
            foreach (var boosterElement in boosterElements)
            {
                boosterElement.UpdateElement();
            }
    }

    /// <summary>
    /// Only an Accepted result for the three buyable types attempts a purchase. On success,
    /// IBoosterHandler listeners are told of one bought booster, and that booster is selected. On
    /// failure, the bank popup opens. Any other result only refreshes the elements.
    /// </summary>
    public void ProcessBuyPopupCallback(BoosterType booster, PopupCallbackParameters par)
    {
        if (!GameController.HasInstance)
            return;

        if (par.CallbackType == PopupCallbackType.Accepted)
        {
            if (booster == BoosterType.TwoBombs || booster == BoosterType.Lightning || booster == BoosterType.DynamiteAndLightning)
            {
                if (GameController.Instance.TryBuy3Boosters(booster))
                {
                    EventManager.Notify<IBoosterHandler>(x => { x.BuyBooster(booster, 1); });
                    GameController.Instance.SelectBooster(booster);
                }
                else
                {
                    var bankWindow = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
                    // The open type is set on the window fetched under the same name that
                    // ShowBankPopup opens next.
                    bankWindow.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;

                    ShowBankPopup(booster);
                }
            }
        }

        UpdateBoosters();
    }

    public override void TryCloseWindowByEscapeButton()
    {
        // Escape only acts once the window is fully open, and then it behaves like the close
        // button.
        if (IsWindowCompletelyOpen())
        {
            ButtonCloseAction();
        }
    }
}
