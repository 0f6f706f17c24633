/*
 * Purchase popup for the piggy bank. UpdateElements fills in the balance, description, price and a
 * segmented progress bar from the bank item and its active buy part. It also fires one of two
 * inspector events and greys the buy button when payments or the network are unavailable. A full
 * bank is bought directly; otherwise a confirm popup must be accepted first, and an authorized
 * transaction refreshes the popup. Collect flies staggered coin clones to the coins currency icon.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using PiggyBank;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static UnityEngine.UI.ComplexImage;

public class UIPiggyBankPopup : UISpecialEventPopup
{
    #region UIElements
    [Header("UIPiggyBankPopup")]
    public TMP_Text coinsText;
    public TMP_Text iapProductInfo;
    public UnityEngine.UI.Button buyButton;

    public AssetBundleSprite baseButtonBack;
    public AssetBundleSprite grayButtonBack;

    protected PiggyBankEventItem m_PiggyBankEventItem;
    protected PiggyBankBuyIapEventPart m_PiggyBankPart;
    #endregion

    #region FlyObject
    private SimpleBezierMatch3FlyAnimation m_FlyObject;

    /// <summary>
    /// Resolved lazily from the asset-bundle reference on the first read, then cached.
    /// </summary>
    protected SimpleBezierMatch3FlyAnimation FlyObject
    {
        get
        {
            if (m_FlyObject == null)
            {
                m_FlyObject = flyObjectAsset.GetSource().GetComponent<SimpleBezierMatch3FlyAnimation>();
            }
            return m_FlyObject;
        }
    }

    public AssetBundleGameObject flyObjectAsset;

    [SerializeField]
    protected FlyPath m_FlyPath;

    [SerializeField]
    protected int m_MaxFlyItemsCount;
    [SerializeField]
    protected RectTransform m_Root;
    [SerializeField]
    protected UIProgressBarWithCustomParts m_ProgressBar;
    #endregion

    [SerializeField]
    protected UnityEvent _piggyBankAvailable;
    [SerializeField]
    protected UnityEvent _piggyBankNotAvailable;

    [SerializeField]
    protected float m_FlyItemDuration = 1f;
    [SerializeField]
    protected float m_FlyItemDelayDuration = 0.1f;

    public override void InitElements()
    {
        base.InitElements();
        m_PiggyBankEventItem = (PiggyBankEventItem)m_Item;
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        // Added on open and removed in CloseWindow. If IAP finishes initializing while the popup
        // is shown, UpdateElements runs again.
        MonoSingleton<IapController>.Instance.OnInitialized += UpdateElements;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
        MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").ShowHUD();
        MonoSingleton<IapController>.Instance.OnInitialized -= UpdateElements;
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        if (m_ProgressBar)
        {
            // The bar runs from 0 to the bank's maximum. One part is created at each buy part's
            // minimum balance.
            m_ProgressBar.MaxValue = m_PiggyBankEventItem.MaxBalance;
            m_ProgressBar.MinValue = 0;

            for (int i = 0; i < m_PiggyBankEventItem.BuyIapParts.Count; i++)
            {
                PiggyBankBuyIapEventPart x = m_PiggyBankEventItem.BuyIapParts[i];
                m_ProgressBar.CreatePart(i, x.CurrentBalance.MinValue);
            }
        }

        // Fetched after the progress-bar loop. It supplies the price and the readiness check
        // below.
        m_PiggyBankPart = m_PiggyBankEventItem.GetActiveBuyIapPart();

        if (descriptionText)
        {
            descriptionText.text = m_PiggyBankEventItem.GetDescription();
        }

        if (coinsText)
        {
            coinsText.text = m_PiggyBankEventItem.Balance.ToString();
        }

        IAPProduct piggyBankStoreItem = m_PiggyBankPart.IapProduct;

        if (iapProductInfo)
        {
            float price = piggyBankStoreItem.GetPrice();
            iapProductInfo.text = price + " " + piggyBankStoreItem.GetCurrency();
            Debug.Log("Open PiggyBankPopup with price" + iapProductInfo.text);
        }

        // The available event fires when the active part is ready to buy or when the bank is full.
        if (m_PiggyBankPart.IsReadyToBuy || m_PiggyBankEventItem.IsFull)
        {
            _piggyBankAvailable.Invoke();
        }
        else
        {
            _piggyBankNotAvailable.Invoke();
        }

        if (m_ProgressBar)
        {
            if(m_ProgressBar is UIProgressBarWithCustomTextures)
            {
                UIProgressBarWithCustomTextures uiProgressBarWithCustomTextures = m_ProgressBar as UIProgressBarWithCustomTextures;

                // Picks the first from-min-to-max part whose minimum balance has been reached.
                PiggyBankBuyIapEventPart part = m_PiggyBankEventItem.BuyIapParts.Find(x => x is PiggyBankBuyIapFromMinToMaxEventPart && !(m_PiggyBankEventItem.Balance < x.CurrentBalance.MinValue));

                if (part != null)
                {
                    // The fraction of the maximum at that minimum. For example, a minimum of 500
                    // with a maximum of 1000 gives 0.5. The sprite part with exactly this fill
                    // amount is replaced by a copy with fill 0 that keeps its sprite and UV
                    // offset.
                    float fillAmount = (float)part.CurrentBalance.MinValue / m_PiggyBankEventItem.MaxBalance;

                    int index = uiProgressBarWithCustomTextures.SpriteParts.FindIndex(x => x.fillAmount == fillAmount);

                    if (index != -1)
                    {
                        SpritePart sp = new SpritePart()
                        {
                            fillAmount = 0f,
                            sprite = uiProgressBarWithCustomTextures.SpriteParts[index].sprite,
                            uvOffset = uiProgressBarWithCustomTextures.SpriteParts[index].uvOffset
                        };

                        uiProgressBarWithCustomTextures.SpriteParts[index] = sp;
                    }
                }
            }

            // Passes the maximum minus the balance as the second value. For example, a maximum of
            // 1000 and a balance of 300 gives 700.
            m_ProgressBar.SetData(m_ProgressBar.MaxValue, m_ProgressBar.MaxValue - m_PiggyBankEventItem.Balance, m_ProgressBar.CurrentValue, false, m_PiggyBankEventItem.IsFull);
        }

        // The button sprite is set from the connection state on every refresh.
        if (CheckConnection())
        {
            buyButton.image.sprite = baseButtonBack.GetSource();
        }
        else
        {
            buyButton.image.sprite = grayButtonBack.GetSource();
        }
    }

    public void OnHelperButtonClick()
    {
        var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIEventWindow>("PiggyBankHelperPopup");
        window.OpenPopup();
    }

    public virtual void BuyButtonClick()
    {
        // Without payments or a network connection, shows the lost-connection popup and greys the
        // button instead of purchasing.
        if (!CheckConnection())
        {
            ShowLostConnectionPopup();
            buyButton.image.sprite = grayButtonBack.GetSource();
            return;
        }
        buyButton.image.sprite = baseButtonBack.GetSource();

        // A full bank buys at once; otherwise the confirm popup must report Accepted. Only
        // Authorized results refresh the popup.
        if (m_PiggyBankEventItem.IsFull)
        {
            m_PiggyBankPart.BuyIapProduct((IAPProduct iapProduct, TXN_RESULT result) =>
            {
                if (result == TXN_RESULT.Authorized)
                {
                    UpdateElements();
                }
            });
        }
        else
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIPiggyBankConfirmPopup>("PiggyBankConfirmPopup");
            popup.OpenPopup((PopupCallbackParameters parameters) =>
            {
                if (parameters.CallbackType == PopupCallbackType.Accepted)
                {
                    m_PiggyBankPart.BuyIapProduct((IAPProduct iapProduct, TXN_RESULT result) =>
                    {
                        if (result == TXN_RESULT.Authorized)
                        {
                            UpdateElements();
                        }
                    });
                }
            }, false);
        }
    }

    protected virtual void Collect()
    {
        UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
        UICurrencyController uiCurrencyController = window.currencyController;

        UICurrencyItem currencyItem = uiCurrencyController.GetCurrencyItem(SoftCurrencyType.Coins);
        // Overwrites the fly-path target with the coin icon in the game UI, so the coins fly
        // there.
        m_FlyPath.targetPosition = currencyItem.currencyImage.transform;

        for (int i = 0; i < m_MaxFlyItemsCount; i++)
        {
            StartCoroutine(DoCollectRoutine(i));
        }
    }

    protected virtual IEnumerator DoCollectRoutine(int i)
    {
        // Clone i waits i times the delay. For example, with a 0.1 s delay, clone i = 4 starts at
        // 0.4 s.
        yield return new WaitForSeconds(i * m_FlyItemDelayDuration);

        // Cloned from the cached FlyObject under the root, then placed at the spawn point at unit
        // scale.
        SimpleBezierMatch3FlyAnimation flyObject = InstantiateExtension.InstantiateClone(this,
            FlyObject,
            m_Root,
            Sibling.SetAsLastSibling);

        flyObject.transform.SetParent(m_Root);
        flyObject.transform.position = m_FlyPath.spawnPostion.position;
        flyObject.transform.localScale = Vector3.one;

        MonoSingleton<AudioManager>.Instance.PlayUISound("coin_add");

        float flyDuration = flyObject.FlyTo(
            m_FlyPath.targetPosition.position,
            m_FlyPath.p1.position,
            Vector2.one * 1.5f,
            m_FlyItemDuration);

        // The clone is destroyed after the flight time that FlyTo returns.
        yield return new WaitForSeconds(flyDuration);

        Destroy(flyObject.gameObject);
    }

    private void OnLostConnection(PopupCallbackParameters obj)
    {        
    }

    private bool CheckConnection()
    {
        // Three checks must all pass: payments initialized, server reachable, and online. The
        // first check that fails returns false.
        if (!MonoSingleton<IapController>.Instance.PaymentSystem.IsInitialized())
        {
            return false;
        }

        if (!GameServer.Instance.CheckReachability())
        {
            return false;
        }

        if (!GameServer.Instance.IsOnline())
        {
            return false;
        }

        return true;
    }

    private void ShowLostConnectionPopup()
    {
        var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
        popup.OpenPopupWaitForIAPInitialized(_callback);
    }
}
