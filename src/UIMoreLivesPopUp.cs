/*
 * Lets the player refill lives for coins while showing the time until the next heart recovers.
 * Opening reads the one-heart price, subscribes to GameController.HeartsChanged and runs the
 * handler once; the handler closes the window as soon as the hearts limit is reached. Buying
 * spends coins, refills hearts, logs two analytics movements and reports Accepted. Without enough
 * coins it opens the bank popup, whose callback reopens this popup with the same callback. Closing
 * unsubscribes from hearts changes.
 */
using System;
using UnityEngine;
using TMPro;

public class UIMoreLivesPopUp : UIPopupWindow
{
    [SerializeField] private GameObject _buyButton;
    [SerializeField] private GameObject _timerDescriptionText;
    [SerializeField] private UIUpdater _timerUpdater;
    [SerializeField] private TMP_Text _timerText;
    [SerializeField] private TMP_Text _coinsText;
    private int _heartPrice;

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;
    
    public override void OpenWindow()
    {
        base.OpenWindow();

        _heartPrice = ResourceManager.GetGameSettings().oneHeartPrice;
        _coinsText.text = _heartPrice.ToString();
        _buyButton.SetActive(true);
        MonoSingleton<GameController>.Instance.HeartsChanged += OnHeartsChanged;
        // Called with null to apply the current state; the handler does not read its argument.
        OnHeartsChanged(null);
    }

    public void OnHeartsChanged(ValueChangedArgs<int> args)
    {
        Debug.Log("call get more hearts");
        if (!MonoSingleton<GameController>.Instance.IsHeartsLimitReached())
        {
            _timerText.gameObject.SetActive(true);
            _timerDescriptionText.SetActive(true);
            // Restarts the updater on every change while below the limit.
            _timerUpdater.StartUpdater(() => { _timerText.text = GetHeartRecoveryTimeLeftString(); }, 1f);
        }
        else
        {
            _timerUpdater.StopUpdater();
            _timerText.gameObject.SetActive(false);
            _timerDescriptionText.SetActive(false);
            _buyButton.SetActive(false);
            // Closing here also drops the hearts subscription.
            CloseWindow();
        }
    }

    private string GetHeartRecoveryTimeLeftString()
    {
        // Uses Hours, not TotalHours, so whole days are dropped: 3725 seconds gives "01:02:05",
        // 125 gives "02:05" and 90000 gives "01:00:00".
        TimeSpan time = new TimeSpan(0, 0, MonoSingleton<GameController>.Instance.GetHeartRecoveryTimeLeft());
        if (time.Hours == 0)
        {
            return string.Format("{0:00}:{1:00}", time.Minutes, time.Seconds);
        }
        return string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
    }

    public void BuyMoreButtonAction()
    {
        var callback = new PopupCallbackParameters();
        if (MonoSingleton<GameController>.Instance.TrySpendCoins(_heartPrice))
        {
            MonoSingleton<GameController>.Instance.RefillHearts();
            
            // Logs the coin spend, with the balance read after spending.
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct()
            {
                productId = AnalyticsConstants.GS_PRODUCT_GOLD_ID,
                productName = "Coins",
                movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_LOCATION,
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACITON_SPEND,
                amount = _heartPrice,
                priceCoins = _heartPrice,
                movement_source_id = "Location",
                action = AnalyticsConstants.ProductMovementAction.Spend,
                triggerId = "Lives",
                triggerSourceId = buySourceId.key,
                product_balance = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins),
            }));
            
            // Logs one lives purchase priced at the same coin amount.
            AnalyticsController.Instance.Call<IProductHandler>(x => x.ProductMovements(new DTOProduct()
            {
                productId = AnalyticsConstants.GS_PRODUCT_LIVES_ID,
                productName = "Lives",
                movement_source_type_id = AnalyticsConstants.GS_MOVEMENT_SOURCE_TYPE_LOCATION,
                product_action_id = AnalyticsConstants.GS_PRODUCT_ACTION_BUY,
                amount = 1,
                priceCoins = _heartPrice,
                movement_source_id = "Location",
                action = AnalyticsConstants.ProductMovementAction.Received,
                product_balance = MonoSingleton<GameController>.Instance.GetHearts(),
            }));
            
            callback.CallbackType = PopupCallbackType.Accepted;
            EventHelper.SafeCall(_callback, callback);
            CloseWindow();
        }
        else
        {
            var shopWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
            shopWindow.windowOpenType = UIBankPopup.WindowOpenType.UnintendedOpen; 
            shopWindow.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, delegate(PopupCallbackParameters newCallback)
            {
                // The bank callback reopens this popup whatever the bank result was.
                OpenPopup(_callback, false);
            }, false);
            // This popup closes once the bank popup has been asked to open.
            CloseWindow();
        }
    }

    public virtual void SendLives()
    {
        CloseWindow();
        FacebookActions.TryOpenSendLives();
    }

    public virtual void AskForLives()
    {
        CloseWindow();
        FacebookActions.TryOpenAskLives();
    }

    public void CloseByButton()
    {
        var callback = new PopupCallbackParameters();
        callback.CallbackType = PopupCallbackType.Denied;
        // Closing by button reports Denied before the window closes.
        _callback?.Invoke(callback);
        CloseWindow();
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        MonoSingleton<GameController>.Instance.HeartsChanged -= OnHeartsChanged;
    }
}
