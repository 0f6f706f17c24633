/*
 * Drives the hammer booster button in the match-3 HUD: it shows the stock count or a plus icon,
 * toggles hammer selection, and sells boosters when none are left. A click with zero hammers opens
 * the buy-booster popup. Accepting tries to buy three, and if that fails the bank popup opens;
 * when it closes, three are bought for coins if the player can pay. With hammers in stock, a click
 * toggles selection, which swaps the input handler context, swaps the progress panel for the
 * additional window, dims the board and disables the listed buttons. Refresh redraws the counter,
 * highlight and slot blur from GameController state after each change.
 */
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine.Core.EventSystem;
using Core.InputModule.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HammerBoosterButton : MonoBehaviour
{
    public Image highlight;
    public GameObject plusIcon;
    public GameObject counterIcon;
    public Button button;
    public GameObject lockedButtonPref;
    public TMP_Text counterText;

    [System.NonSerialized]
    public bool _locked;
    /// <summary>
    /// Looping fade on the highlight while the hammer is selected; Refresh kills it once the hammer
    /// is deselected.
    /// </summary>
    private Sequence _highlightSq;

    public UITweenMoveAnimation additionalWindow;
    public GameObject blackImage;
    public GameObject mask;
    /// <summary>
    /// These buttons turn non-interactable while the hammer is selected and interactable again on
    /// deselect, through ActiveBaseElements.
    /// </summary>
    public List<Button> disableButtons = new List<Button>();

    /// <summary>
    /// Source ids handed to the bank popup when a coin purchase fails, tagging this button as where
    /// the purchase came from.
    /// </summary>
    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    void Start()
    {
        Refresh();
        // Removed again in OnDestroy so a destroyed button gets no callback when a level finish
        // starts.
        Match3Engine.LevelLogic.OnFinishLevelStart += OnFinishLevelStart;
    }

    void OnDestroy()
    {
        Match3Engine.LevelLogic.OnFinishLevelStart -= OnFinishLevelStart;
    }

    public void Disable()
    {
        _locked = true;
    }

    public void Enable()
    {
        _locked = false;
    }

    /// <summary>
    /// False shows the locked overlay in place of the counter; plusIcon is never touched here, so
    /// Refresh decides it.
    /// </summary>
    public void SetInteractable(bool value)
    {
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

    public void OnButtonClickAction()
    {
        // Nothing happens while this button is locked or global input is locked, which includes
        // the time the buy popup is open.
        if (_locked || Match3Engine.ControlAssistant.IsInputLocked)
            return;
        BoosterType hammerBooster = BoosterType.Hammer;
        if (MonoSingleton<GameController>.HasInstance)
        {
            // A count of zero or less leads to buying; any positive count toggles selection
            // instead.
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(hammerBooster) <= 0)
            {
                var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");
                BoostersSettings curSettings = MonoSingleton<GameController>.Instance.BoostersSettings;
                int priceCoins = curSettings.GetBoosterPrice(hammerBooster);
                window.SetData(hammerBooster, priceCoins);
                // Input stays locked while the popup is up; each callback branch unlocks it except
                // a failed purchase, which leaves unlocking to the bank popup's callback.
                Match3Engine.ControlAssistant.LockInput();
                window.OpenPopup((PopupCallbackParameters par) =>
                {
                    if (par.CallbackType == PopupCallbackType.Accepted)
                    {
                        // On success, listeners are told that 3 hammers were bought so other views
                        // can update.
                        if (MonoSingleton<GameController>.Instance.TryBuy3Boosters(hammerBooster, true, 3, null))
                        {
                            EventManager.Notify<IBoosterHandler>(x =>
                            {
                                x.BuyBooster(hammerBooster, 3);
                            });
                            Match3Engine.ControlAssistant.UnlockInput();
                        }
                        else
                        {
                            ShowBankPopup();
                        }
                    }
                    else
                    {
                        Match3Engine.ControlAssistant.UnlockInput();
                    }
                    // Runs on every outcome, so the plus icon becomes a counter right after a
                    // successful buy.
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
    /// Toggles rather than only deselects: it picks the direction from the current selection, then
    /// switches the panels and dimming to match.
    /// </summary>
    public void DeselectBooster()
    {
        if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
        {
            // The default handler is restored before the selection is cleared, so board taps stop
            // acting as hammer hits.
            Match3Engine.ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());
            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Hammer);
            // SwitchTaskPanel flips on the progress panel's own shown state, so selection and
            // panel state must stay in step for the toggle to line up.
            SwitchTaskPanel();
            ActiveBaseElements(false);
        }
        else
        {
            Match3Engine.ControlAssistant.main.SwitchContext(HammerBoosterHandlerVisitor.GetInstance());
            MonoSingleton<GameController>.Instance.SelectBooster(BoosterType.Hammer);
            SwitchTaskPanel();
            ActiveBaseElements(true);
        }
        Refresh();
    }

    private void ShowBankPopup()
    {
        Match3Engine.ControlAssistant.LockInput();
        // Lets the coin purchase in the callback run once; any later call only unlocks input.
        bool isPurchased = false;
        var bankPopup = MonoSingleton<UIMainController>.Instance
	        .GetWindow<UIBankPopup>("BankPopup");
        bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
        bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, (x) =>
        {
            if (isPurchased)
            {
                Match3Engine.ControlAssistant.UnlockInput();
                return;
            }

                BoosterType booster = BoosterType.Hammer;
                int priceCoins = MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(BoosterType.Hammer);
                // Example: with a price of 100 and 250 coins, 100 is spent and 3 hammers are
                // added. Two movements are then logged, coins spent and then hammers received,
                // each with its balance after the change.
                if (MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.TrySpendCoins(priceCoins))
                {
                    MonoSingleton<GameController>.Instance.AddBooster(BoosterType.Hammer, 3);
                    EventManager.Notify<IBoosterHandler>(n => n.BuyBooster(BoosterType.Hammer, 3));

                    MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(y =>
                    {
                        y.ProductMovements(new DTOProduct()
                        {
                            productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                            productName = "Coins",
                            movement_source_type_id = AnalyticsConstants.GetMovementSourceId(Match3Engine.LevelLoadController.Match3Type),
                            product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
                            amount = priceCoins,
                            priceCoins = priceCoins,
                            movement_source_id = "Match3",
                            action = AnalyticsConstants.ProductMovementAction.Spend,
                            triggerId = "BoosterHammer",
                            triggerSourceId = "boosters",
                            product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins)
                        });
                    });
                    MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(y =>
                    {
                        y.ProductMovements(new DTOProduct()
                        {
                            productId = AnalyticsConstants.GS_PRODUCT_BOOSTER_HAMMER_ID,
                            productName = "BoosterHammer",
                            movement_source_type_id = AnalyticsConstants.GetMovementSourceId(Match3Engine.LevelLoadController.Match3Type),
                            product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY,
                            amount = 3,
                            priceCoins = priceCoins,
                            movement_source_id = "Match3",
                            action = AnalyticsConstants.ProductMovementAction.Received,
                            triggerId = "Coins",
                            triggerSourceId = "Buy",
                            product_balance = MonoSingleton<GameController>.Instance.GetBoosterCount(booster)
                        });
                    });

                    Refresh();
                }
                // Reached whether or not coins were spent, so input is freed even when the player
                // still can't pay.
                Match3Engine.ControlAssistant.UnlockAllInput();
                isPurchased = true;
        }, false);
    }
    
    public void Refresh()
    {
        // Without a GameController, the counter shows, the highlight hides and the slots are
        // unblurred.
        if (MonoSingleton<GameController>.HasInstance)
        {
            int boosterCount = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Hammer);
            // While the hammer is locked the icons are left as they are.
            if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Hammer))
            {
                if (boosterCount > 0)
                {
                    counterText.text = boosterCount.ToString();
                    counterIcon.SetActive(true);
                    plusIcon.SetActive(false);
                }
                else
                {
                    counterIcon.SetActive(false);
                    plusIcon.SetActive(true);
                }
            }

            if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Hammer))
            {
                if (highlight != null)
                {
                    highlight.gameObject.SetActive(true);
                    highlight.color = Color.white;

                    // Each selected Refresh builds a new sequence: a 0.1 s delay, a fade to clear
                    // over 0.8 s and a fade back over 0.8 s, looping without end, so one cycle is
                    // 1.7 s.
                    _highlightSq = DOTween.Sequence();
                    _highlightSq.Append(highlight.DOColor(new Color(1, 1, 1, 0), 0.8f).SetEase(Ease.Linear));
                    _highlightSq.Append(highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
                    _highlightSq.PrependInterval(0.1f);
                    _highlightSq.SetLoops(-1);
                }
                // Slots are blurred only while the hammer is selected and unblurred in every other
                // branch.
                MonoSingleton<HUDController>.Instance.BlurSlots();                
            }
            else
            {
                _highlightSq?.Kill(false);
                if (highlight != null)
                    highlight.gameObject.SetActive(false);
                // The deselected state also removes the dimming and turns disableButtons back on.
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
    /// Running tweens are killed first so a half-played animation can't override the new state.
    /// When the progress panel is showing it hides, the additional window shows and hints are
    /// turned off; otherwise the reverse happens and hints come back.
    /// </summary>
    public void SwitchTaskPanel()
    {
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
            Match3Engine.SessionAssistant.main.showHint = false;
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
            Match3Engine.SessionAssistant.main.showHint = true;
        }
    }

    void ActiveBaseElements(bool param)
    {
        blackImage.SetActive(param);
        mask.SetActive(param);
        // The mask is moved onto this button's position on every call, whether showing or hiding.
        mask.transform.position = gameObject.transform.position;
        for (int i = 0; i < disableButtons.Count; i++)
        {
            disableButtons[i].interactable = !param;
        }
    }

    /// <summary>
    /// A level finish starting while the additional window is up calls DeselectBooster, which
    /// toggles the selection and clears the hammer-mode views.
    /// </summary>
    public void OnFinishLevelStart()
    {
        if (additionalWindow != null && additionalWindow.isElementShown)
        {
            DeselectBooster();
        }
    }
}
