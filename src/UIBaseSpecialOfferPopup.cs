/*
 * Base popup for a special offer. Init binds the offer and its asset, and UpdateElements fills the
 * localized title, description and limit texts, closing the popup once the offer is no longer
 * available where it is shown. OpenWindow(offer, asset) places bank offers inside the bank popup,
 * opening the bank if it is hidden, while other offers open directly or through the window queue.
 * Opening and closing report the window state to the special offer service, and a language switch
 * refreshes the texts once the popup is initialized.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public abstract class UIBaseSpecialOfferPopup : UIPopupWindow, ILocalize
{
    [SerializeField] protected TMP_Text _titleTextElement;
    [SerializeField] protected TMP_Text _descriptionTextElement;
    [SerializeField] protected TMP_Text _offerLeftsTextElement;

    [SerializeField] protected UnityEvent onSoldOut;

    [NonSerialized] public ISpecialOffer _specialOffer = null;
    [NonSerialized] public SpecialOfferSO _specialOfferSO = null;

    protected bool init = false;

    public override void OpenWindow()
    {
        base.OpenWindow();

        // Uses equality rather than a flag test, so only an offer placed in Game alone hides the
        // game UI's bottom elements; the close callback shows them again.
        if (_specialOffer.LocationFlags == SpecialOfferLocation.Game && _specialOffer is SpecialOffer)
        {
            var gameUi = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUi.HideBottomElements();
            _callback += (parameters) => gameUi.ShowBottomElements();
        }

        MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(true);
    }
    public override void CloseWindow()
    {
        // With no bound offer the popup simply closes and reports no state change.
        if (_specialOffer == null)
        {
            base.CloseWindow();
            return;
        }

        // A bank offer closes and leaves the bank only when it is a one-time purchase; any other
        // bank offer stays open.
        if ((_specialOffer.LocationFlags & SpecialOfferLocation.AnyBank) != 0)
        {
            if (_specialOffer.OneTimePurchase)
            {
                base.CloseWindow();

                var bank = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");

                bank.RemovePack(this);
                MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
            }
        }
        else
        {
            base.CloseWindow();
            MonoSingleton<GameController>.Instance.SpecialOffers.ReportSpecialOfferWindowStateChange(false);
        }
    }
    
    public virtual void OnBuyButtonClick()
    {
        // Records the purchase source before Use starts the purchase: type 5, with the id Location
        // or Match3 depending on the current scene.
        MonoSingleton<IapController>.Instance.MovementSourceTypeId = 5;
        MonoSingleton<IapController>.Instance.MovementSourceId = MonoSingleton<SceneLoader>.Instance.IsMainScene() ? "Location" : "Match3";
        _specialOffer.Use();
    }
    public virtual void OpenWindow(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        Init(specialOffer, specialOfferSO);

        // The bank's close callback restores the bottom elements hidden here, and OpenWindow()
        // then runs at once without going through the queue.
        if ((_specialOffer.LocationFlags & SpecialOfferLocation.AnyBank) != 0)
        {
            var gameUi =  MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            gameUi.HideBottomElements();

            var bank = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
            if(!bank.IsWindowVisible())
                bank.OpenPopup(specialOfferSO.buySourceTypeId, specialOfferSO.buySourceId, specialOfferSO.buySourceId.key, (parameters)=>gameUi.ShowBottomElements(), true);
            OpenWindow();
            return;
        }

        if (PreventQueue) OpenWindow();
        else OpenWindowInQueue();
    }
    public virtual void UpdateElements()
    {
        // When the offer is unavailable, onSoldOut fires first if it sold out, then the popup
        // closes; the texts below are still refreshed afterwards.
        if (!_specialOffer.IsAvailableOnLocation(_specialOffer.LocationFlags))
        {
            if (_specialOffer.IsSoldOut())
            {
                onSoldOut.Invoke();
            }
            ClosePopupAccepted();
        }

        if (_titleTextElement)
        {
            _titleTextElement.text = _specialOfferSO.GetLocalizedTitleText();
        }

        if (_descriptionTextElement)
        {
            _descriptionTextElement.text = _specialOfferSO.GetLocalizedDescriptionText();
        }

        if (_offerLeftsTextElement)
        {
            _offerLeftsTextElement.text = _specialOfferSO.GetLocalizedLimitedText(_specialOffer);
        }
    }
    public virtual void Init(ISpecialOffer specialOffer, SpecialOfferSO specialOfferSO)
    {
        // Binding the same offer again does nothing, so the texts are not rebuilt.
        if (_specialOffer == specialOffer) return;

        _specialOffer = specialOffer;
        _specialOfferSO = specialOfferSO;
        init = true;
        UpdateElements();
    }
    public void OnLanguageSwitch()
    {
        if (init) UpdateElements();
    }

    /// <summary>
    /// Reads the bound offer, so Init must run first.
    /// </summary>
    public int Priority => _specialOffer.Priority;
}
