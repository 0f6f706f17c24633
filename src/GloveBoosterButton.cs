/*
 * Drives the glove booster button in the match-3 HUD: it shows the glove count or a plus icon,
 * toggles glove mode on and off, and sells glove packs. A click with no gloves left opens the buy
 * popup, which can lead on to the bank popup. A click with gloves toggles selection through
 * DeselectBooster, which swaps the input context, the task panel and the dark overlay. Refresh
 * then redraws the icons, the highlight and the slot blur from GameController state. Input locks
 * taken before a popup opens are released in that popup's callback.
 */
using System.Collections.Generic;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core;
using Match3Engine.Core.EventSystem;
using Core.InputModule.Handlers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GloveBoosterButton : MonoBehaviour
{
    public Image highlight;
    public GameObject plusIcon;
    public GameObject counterIcon;
    public Button button;
    public GameObject lockedButtonPref;
    public TMP_Text counterText;

    /// <summary>
    /// Set by Disable and cleared by Enable; while true, OnButtonClickAction ignores clicks. It
    /// does not change what the button shows.
    /// </summary>
    [System.NonSerialized] public bool _locked = false;

    /// <summary>
    /// Looping highlight pulse, built by Refresh when the glove is selected and killed by Refresh
    /// when it is not.
    /// </summary>
    Sequence _highlightSq;


    public UITweenMoveAnimation additionalWindow;

    public GameObject blackImage;
    public GameObject mask;
    public List<Button> disableButtons;


    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;


    void Start()
    {
        Refresh();

        // LevelLogic.OnFinishLevelStart is reached through the type, so OnDestroy must remove the
        // handler to stop callbacks on a destroyed button.
        LevelLogic.OnFinishLevelStart += OnFinishLevelStart;
    }

    void OnDestroy()
    {
        LevelLogic.OnFinishLevelStart -= OnFinishLevelStart;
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
    /// Switches between the normal button and the locked overlay. It hides the counter while locked
    /// and does not touch the plus icon.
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

    public void Refresh()
    {
        if (MonoSingleton<GameController>.HasInstance)
        {
            int boosterCount = MonoSingleton<GameController>.Instance.GetBoosterCount(BoosterType.Glove);

            // When the glove is locked, the counter and plus icons keep their current state.
            if (!MonoSingleton<GameController>.Instance.IsBoosterLocked(BoosterType.Glove))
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

            bool isBoosterSelected = MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Glove);



            if (isBoosterSelected)
            {


                if (highlight != null)
                {
                    highlight.gameObject.SetActive(true);

                    highlight.color = Color.white;

                    // Pulse: a 0.1 s pause, then 0.8 s fading to transparent and 0.8 s back to
                    // white, repeated without end (-1 loops).
                    _highlightSq = DOTween.Sequence();
                    _highlightSq.Append(highlight.DOColor(new Color(1, 1, 1, 0), 0.8f).SetEase(Ease.Linear));
                    _highlightSq.Append(highlight.DOColor(Color.white, 0.8f).SetEase(Ease.Linear));
                    _highlightSq.PrependInterval(0.1f);
                    _highlightSq.SetLoops(-1);
                }

                // Glove mode blurs the board slots; the else branch and the no-controller branch
                // both unblur them.
                HUDController.Instance.BlurSlots();
            }
            else
            {
                if (_highlightSq != null)
                {
                    _highlightSq.Kill();
                }

                if (highlight != null)
                {
                    highlight.gameObject.SetActive(false);
                }

                ActiveBaseElements(false);

                HUDController.Instance.UnblurSlots();
            }
        }
        else
        {

            // Without a GameController there is no count to read, so the counter is shown and the
            // highlight is turned off.
            counterIcon.SetActive(true);
            plusIcon.SetActive(false);

            if (highlight != null)
            {
                highlight.gameObject.SetActive(false);
            }


            HUDController.Instance.UnblurSlots();
        }
    }

    public void OnButtonClickAction()
    {
        // Clicks are dropped while this button is disabled or while input is globally locked, for
        // example while a popup opened here is still up.
        if (_locked || ControlAssistant.IsInputLocked)
            return;

        BoosterType selectedBooster = BoosterType.Glove;

        if (MonoSingleton<GameController>.HasInstance)
        {
            // No gloves left: offer a pack of 3 at the configured price instead of entering glove
            // mode.
            if (MonoSingleton<GameController>.Instance.GetBoosterCount(selectedBooster) <= 0)
            {
                UIBuyBoosterWindow popup =
                    MonoSingleton<UIMainController>.Instance.GetWindow<UIBuyBoosterWindow>("BuyBooster");

                BoostersSettings bSettings = MonoSingleton<GameController>.Instance.BoostersSettings;
                int price = bSettings.GetBoosterPrice(selectedBooster);
                popup.SetData(selectedBooster, price);
                // The lock stays held until the popup answers. Declining or a successful buy
                // releases it here; a failed buy keeps it and passes on to the bank popup.
                ControlAssistant.LockInput();
                popup.OpenPopup(delegate(PopupCallbackParameters par)
                {
                    if (par.CallbackType == PopupCallbackType.Accepted)
                    {
                        if (MonoSingleton<GameController>.Instance.TryBuy3Boosters(selectedBooster))
                        {
                            EventManager.Notify<IBoosterHandler>(delegate(IBoosterHandler x)
                            {
                                x.BuyBooster(selectedBooster, 3);
                            });

                            ControlAssistant.UnlockInput();
                        }
                        else
                        {
                            ShowBankPopup();
                        }
                    }
                    else
                    {
                        ControlAssistant.UnlockInput();
                    }

                    // Runs on every answer, so the counter shows the new count after a buy.
                    Refresh();
                });
            }
            else
            {
                DeselectBooster();
            }
        }
    }

    /// <summary>
    /// Toggles glove mode despite its name. When selected, it returns input to the default handler,
    /// deselects, swaps panels, clears the glove's chosen slot and hides the overlay. Otherwise it
    /// routes input to the glove handler, selects, swaps panels and shows the overlay. Refresh then
    /// syncs the highlight and the blur.
    /// </summary>
    public void DeselectBooster()
    {
        if (MonoSingleton<GameController>.Instance.IsBoosterSelected(BoosterType.Glove))
        {
            ControlAssistant.main.SwitchContext(DefaultHandlerVisitor.GetInstance());

            MonoSingleton<GameController>.Instance.DeselectBooster(BoosterType.Glove);

            SwitchTaskPanel();

            GloveBoosterHandlerVisitor.GetInstance().DeselectSelectedSlot();

            ActiveBaseElements(false);
        }
        else
        {
            ControlAssistant.main.SwitchContext(GloveBoosterHandlerVisitor.GetInstance());

            MonoSingleton<GameController>.Instance.SelectBooster(BoosterType.Glove);

            SwitchTaskPanel();

            ActiveBaseElements(true);
        }

        Refresh();
    }

    /// <summary>
    /// Opens the bank after the coin purchase failed. When the bank closes, it tries once more to
    /// pay for 3 gloves with coins.
    /// </summary>
    private void ShowBankPopup()
    {
        ControlAssistant.LockInput();

        // Captured by the callback: the first call tries the coin purchase and sets it, and any
        // later call only unlocks input.
        bool isPurchased = false;

        UIBankPopup bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
        bankPopup.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen;
        bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key,
            (x) =>
            {

                if (isPurchased)
                {
                    ControlAssistant.UnlockInput();
                    return;
                }

                var boosterTypeId = BoosterType.Glove;
                var priceCoins = MonoSingleton<GameController>.Instance.BoostersSettings.GetBoosterPrice(boosterTypeId);

                // Coins are taken before gloves are added, so a still-short balance adds nothing
                // but still unlocks input.
                if (MonoSingleton<GameController>.Instance && MonoSingleton<GameController>.Instance.TrySpendCoins(priceCoins))
                {
                    MonoSingleton<GameController>.Instance.AddBooster(boosterTypeId, 3);
                    EventManager.Notify<IBoosterHandler>(delegate (IBoosterHandler n) {
                        n.BuyBooster(boosterTypeId, 3);
                    });

                    // Two analytics records go out: the coins spent, then the 3 gloves received.
                    // Each reads its balance after the spend and the add above.
                    MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(delegate (IProductHandler y)
                    {
                        IProductHandler p = y;
                        DTOProduct dTOProduct = new DTOProduct();
                        dTOProduct.productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID;
                        dTOProduct.productName = "Coins";
                        dTOProduct.movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type);
                        dTOProduct.product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND;
                        dTOProduct.amount = priceCoins;
                        dTOProduct.priceCoins = priceCoins;
                        dTOProduct.movement_source_id = "Match3";
                        dTOProduct.action = AnalyticsConstants.ProductMovementAction.Spend;
                        dTOProduct.triggerId = "BoosterGlove";
                        dTOProduct.triggerSourceId = "boosters";
                        dTOProduct.product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
                        p.ProductMovements(dTOProduct);
                    });

                    MonoSingleton<AnalyticsController>.Instance.Call<IProductHandler>(delegate (IProductHandler y)
                    {
                        IProductHandler p = y;
                        DTOProduct dTOProduct = new DTOProduct();
                        dTOProduct.productId = AnalyticsConstants.GS_PRODUCT_BOOSTER_GLOVE_ID;
                        dTOProduct.productName = "BoosterGlove";
                        dTOProduct.movement_source_type_id = AnalyticsConstants.GetMovementSourceId(LevelLoadController.Match3Type);
                        dTOProduct.product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY;
                        dTOProduct.amount = 3;
                        dTOProduct.priceCoins = priceCoins;
                        dTOProduct.movement_source_id = "Match3";
                        dTOProduct.action = AnalyticsConstants.ProductMovementAction.Received;
                        dTOProduct.triggerId = "Coins";
                        dTOProduct.triggerSourceId = "Buy";
                        dTOProduct.product_balance = MonoSingleton<GameController>.Instance.GetBoosterCount(boosterTypeId);
                        p.ProductMovements(dTOProduct);
                    });

                    Refresh();
                }

                // Releases every input lock, including the one still held from the buy popup in
                // OnButtonClickAction.
                ControlAssistant.UnlockAllInput();
                isPurchased = true;
            });
    }

    /// <summary>
    /// Swaps the goal progress panel and additionalWindow, and picks the direction from whether the
    /// progress panel is shown now. Killing the last tween first keeps a running animation from
    /// fighting the new one. Hints are off while the progress panel is hidden, which is glove mode.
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
                additionalWindow.ShowElement();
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
                additionalWindow.HideElement();
            }

            SessionAssistant.main.showHint = true;
        }
    }

    void ActiveBaseElements(bool param)
    {
        blackImage.SetActive(param);
        mask.SetActive(param);
        // The mask is moved onto this button so the overlay leaves it visible.
        mask.transform.position = this.gameObject.transform.position;

        // The listed buttons are locked while the overlay is up and unlocked when it goes.
        for (int i = 0; i < disableButtons.Count; i++)
        {
            disableButtons[i].interactable = !param;
        }
    }

    public void ShowComingSoon()
    {
        MonoSingleton<UIMainController>.Instance.
            GetWindow<UIComingSoonPopup>("ComingSoonPopup").SetData(BoosterType.Glove).OpenWindow();
    }

    /// <summary>
    /// additionalWindow is shown only in glove mode (see SwitchTaskPanel), so seeing it shown here
    /// means glove mode is left by toggling.
    /// </summary>
    public void OnFinishLevelStart()
    {
        if (additionalWindow != null && additionalWindow.isElementShown)
        {
            DeselectBooster();
        }
    }
}
