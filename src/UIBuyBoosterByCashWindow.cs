/*
 * Booster purchase popup that adds a real-money offer beside the coin price it inherits from
 * UIBuyBoosterWindow. From the booster type and the current scene, SetData picks a purchase source
 * and a product key. It then rebuilds both booster visuals and fills in the coin price and the
 * product's price and currency. While open, the window is registered with EventManager as a
 * payment handler. ResultTransaction ignores other products and closes the window on an authorized
 * purchase. BuyIapProduct checks the connection, writes the source ids into IapController and
 * starts the purchase.
 */
using IAP;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using TMPro;
using Assets.Scripts.Core.EventSystem;

public class UIBuyBoosterByCashWindow : UIBuyBoosterWindow, IPaymentHandler
{

    public RectTransform PaidBoosterContainer;
    public TMP_Text Paid_Count;
    public TMP_Text paidBoosterName;
    [Expanded]
    public GameObjectArraySO paidBoosters;

    /// <summary>
    /// One product key per booster type. SetData copies one of them into iapProductKey, and
    /// rainbowIapProductKey covers every type that the other five branches do not match.
    /// </summary>
    public string rakeIapProductKey;
    public string dynAndRainbowIapProductKey;
    public string rainbowIapProductKey;
    public string rocketIapProductKey;
    public string crossRocketIapProductKey;
    public string gloveIapProductKey;

    /// <summary>
    /// These ids go to IapController before a purchase: buySourceTypeId as it is, and the source id
    /// that SetData chooses, as buySourceId.
    /// </summary>
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant hammerSourceId;
    [Constants("BuyIapSources")]
    public IntConstant crossRocketSourceId;
    [Constants("BuyIapSources")]
    public IntConstant gloveSourceId;
    [Constants("BuyIapSources")]
    public IntConstant preLevelSourceId;
    [Constants("BuyIapSources")]
    public IntConstant afterLevelSourceId;    

    public Button buyButton;
    public AssetBundleSprite baseButtonBack;
    public AssetBundleSprite grayButtonBack;


    /// <summary>
    /// Set by SetData and read through GetIapProductKey, so IapProduct and ResultTransaction both
    /// refer to the booster last passed to SetData.
    /// </summary>
    protected string iapProductKey;
    protected IAPProduct m_IapProduct;
    protected RectTransform _paidBooster;
    protected IntConstant buySourceId;

    public override void OpenWindow() {
        // Registration lasts from open to close, so payment results reach ResultTransaction only
        // while the window is shown.
        EventManager.AddHandler(this);
        base.OpenWindow();
    }

    public override void CloseWindow() {
        EventManager.RemoveHandler(this);
        base.CloseWindow();
    }

    public override UIPopupWindow SetData(BoosterType boosterType, int coins)
    {
        _currBooster = boosterType;

        // Outside Match3Scene every booster counts as a pre-level purchase. Inside it, Hammer,
        // CrossRocket and Glove have their own sources and every other type uses
        // afterLevelSourceId.
        if (MonoSingleton<SceneLoader>.Instance.CurrentSceneName != "Match3Scene") {
            buySourceId = preLevelSourceId;
        }
        else {
            if (boosterType == BoosterType.Hammer)
            {
                buySourceId = hammerSourceId;
            }
            else if (boosterType == BoosterType.CrossRocket)
            {
                buySourceId = crossRocketSourceId;
            }
            else if (boosterType == BoosterType.Glove)
            {
                buySourceId = gloveSourceId;
            }
            else {
                buySourceId = afterLevelSourceId;
            }
        }   

        // The product key depends only on the booster type. For example, TwoBombs maps to
        // rocketIapProductKey and Hammer to rakeIapProductKey.
        if (boosterType == BoosterType.Hammer)
        {
            iapProductKey = rakeIapProductKey;
        }
        else if (boosterType == BoosterType.CrossRocket)
        {
            iapProductKey = crossRocketIapProductKey;
        }
        else if (boosterType == BoosterType.Glove)
        {
            iapProductKey = gloveIapProductKey;
        }
        else if(boosterType == BoosterType.DynamiteAndLightning)
        {
            iapProductKey = dynAndRainbowIapProductKey;
        }
        else if(boosterType == BoosterType.TwoBombs)
        {
            iapProductKey = rocketIapProductKey;
        }else
        {
            iapProductKey = rainbowIapProductKey;
        }

        if (_booster)
        {
            Destroy(_booster.gameObject);
        }
        if (_paidBooster) {
            Destroy(_paidBooster.gameObject);
        }
        

        // Both visuals come from prefabs named exactly like the booster type, one taken from each
        // array.
        var boosterPrefab = boosters.array.FirstOrDefault(x => x.name == boosterType.ToString());
        var paidBoosterPrefab = paidBoosters.array.FirstOrDefault(x => x.name == boosterType.ToString());

        _booster = Instantiate(boosterPrefab).transform as RectTransform;
        _booster.SetParent(BoosterContainer, false);
        _booster.localPosition = Vector3.zero;

        _paidBooster = Instantiate(paidBoosterPrefab).transform as RectTransform;
        _paidBooster.SetParent(PaidBoosterContainer, false);
        _paidBooster.localPosition = Vector3.zero;


        boosterName.text = Language.Get(string.Format("Gift.{0}", boosterType.ToString()), "Match3");
        paidBoosterName.text = Language.Get(string.Format("Gift.{0}", boosterType.ToString()), "Match3");

        CoinsCount.text = coins.ToString();

        // Each read of IapProduct looks the product up by the current key and marks it as an
        // offer, so iapProductKey must be set before this line.
        Paid_Count.text = string.Format("{0} {1}", IapProduct.GetPrice(), IapProduct.GetCurrency());

        // The sprite reflects the connection only at this moment; BuyIapProduct checks again and
        // updates it on every press.
        if (CheckConnection())
        {
            buyButton.image.sprite = baseButtonBack.GetSource();
        }
        else {
            buyButton.image.sprite = grayButtonBack.GetSource();
        }
            

        return this;
    }

    /// <summary>
    /// Closes with Accepted for the coin purchase; the cash purchase goes through BuyIapProduct
    /// instead.
    /// </summary>
    public override void ButtonBuyAction()
    {
        CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted });
    }

    private bool CheckConnection()
    {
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
        UILostConnectionPopup lconp = MonoSingleton<UIMainController>.Instance.GetWindow<UILostConnectionPopup>("LostConnection");
        lconp.OpenPopupWaitForIAPInitialized(_callback);
    }

    public void SendTransaction(IAPProduct iapProduct) {
    }

    

    /// <summary>
    /// Looks the product up again on every read, so the result follows the current key. A found
    /// product is flagged as an offer before it is returned, and an unknown key yields null.
    /// </summary>
    public IAPProduct IapProduct
    {
        get
        {
            m_IapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(GetIapProductKey());
            if (m_IapProduct != null)
            {
                m_IapProduct.SetAsOfferProduct(true);
            }
            return m_IapProduct;
        }
    }

    /// <summary>
    /// Only an authorized result closes the window, and it does so with the Denied callback type;
    /// any other result leaves the window open.
    /// </summary>
    public void OnBuyIap(IAPProduct product, TXN_RESULT result) {
        if (result == TXN_RESULT.Authorized) {
            CloseWindow(new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied });
        }
    }

    public void BuyIapProduct() {

        //Если нет соединения показываем попап.
        if (!CheckConnection())
        {
            ShowLostConnectionPopup();
            buyButton.image.sprite = grayButtonBack.GetSource();
            return;
        }

        buyButton.image.sprite = baseButtonBack.GetSource();
        
        IAPProduct product = this.IapProduct;
        // The purchase context is written just before BuyProductID: an empty item id, the fixed
        // source type, and the source that SetData chose.
        MonoSingleton<IapController>.Instance.CurrentItemId = string.Empty;
        MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = this.buySourceTypeId;
        MonoSingleton<IapController>.Instance.CurrentSourceIDConst = this.buySourceId;
        MonoSingleton<IapController>.Instance.BuyProductID(product);
    }

    public string GetIapProductKey() {
        return this.iapProductKey;
    }


    public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId, bool test = false) {
        // Results for products with any other key are ignored.
        if (iapProduct.Key != this.GetIapProductKey())
            return;

        this.OnBuyIap(iapProduct, result);
    }

}
