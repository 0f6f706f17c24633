/*
 * Manages special-offer notification icons. The container keys elements by offer Id and builds
 * each one from the prefab that the offer's SO provides. ShowNotification creates the icon if
 * needed and then activates it, while HideNotification deactivates every icon. A clicked icon asks
 * SpecialOffers to show its offer. If a non-Game offer doesn't open, the bank popup opens instead
 * and the game's bottom elements stay hidden until the popup calls back. A Game offer simply hides
 * its icon.
 */
using TMPro;
using UnityEngine;

public class UISaleNotificationContainer : UIContainer<UISaleNotificationElement, SpecialOffer, string>
{
    public void ShowNotification(SpecialOffer origin)
    {
        if (!Contains(origin))
        {
            Add(origin);
        }

        // The item can be null when the offer has no notification prefab, because GetInstance then
        // returns null; the check covers that case.
        var item = GetByOrigin(origin);

        if (item)
        {
            item.gameObject.SetActive(true);
        }
    }

    protected override UISaleNotificationElement Add(SpecialOffer origin)
    {
        var item = base.Add(origin);

        if(item == null)
        {
            return null;
        }

        // Newly added icons become the first child of their parent.
        item.transform.SetAsFirstSibling();

        return item;
    }

    public void HideNotification()
    {
        Foreach((x) =>
        {
            x.gameObject.SetActive(false);
        });
    }

    protected override string GetKey(SpecialOffer origin)
    {
        return origin.Id;
    }

    protected override UISaleNotificationElement GetInstance(SpecialOffer origin)
    {
        var so = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOfferSO(origin);

        // With no prefab, no element is created and Add returns null.
        UISaleNotificationElement prefab = so.GetNotificationElementPrefab();

        if (prefab == null)
        {
            return null;
        }

        var item = Object.Instantiate(prefab.gameObject).GetComponent<UISaleNotificationElement>();

        // Runs AssetReferenceUtils.LoadAssets on the new instance's GameObject before returning
        // it.
        AssetReferenceUtils.LoadAssets(item.gameObject);

        return item;
    }
}

public class UISaleNotificationElement : UIObject<SpecialOffer>
{
    [SerializeField]
    protected TMP_Text _percentTextElement;

    [Header("Analytics")]
    [Constants("BuyIapSourceTypes")]
    public IntConstant buySourceTypeId;
    [Constants("BuyIapSources")]
    public IntConstant buySourceId;

    protected override void OnOriginSet()
    {
        base.OnOriginSet();

        if (_percentTextElement != null)
        {
            // A Percent of zero or below leaves the text empty.
            _percentTextElement.text = Origin.Percent <= 0 ? string.Empty : Origin.GetPercentText();
        }
    }

    public void UpdateElement()
    {
        
    }

    public void OnIconClick()
    {
        // IsForceOpen is set before ShowSpecialOffer runs.
        MonoSingleton<GameController>.Instance.SpecialOffers.IsForceOpen = true;
        bool isOfferOpened = MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(Origin);

        // Uses an exact comparison, so any flags value other than just Game takes this branch.
        if (Origin.LocationFlags != SpecialOfferLocation.Game)
        {
            if (!isOfferOpened)
            {
                var gameUi = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
                gameUi.HideBottomElements();

                var bankPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIBankPopup>("BankPopup");
                // The close callback puts the bottom elements back; its argument is ignored.
                bankPopup.OpenPopup(buySourceTypeId, buySourceId, buySourceId.key, (x) =>
                {
                    gameUi.ShowBottomElements();
                }, false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
