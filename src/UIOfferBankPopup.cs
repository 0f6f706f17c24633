/*
 * Bank popup with offer, pack and coin tabs in a scroll rect. Special-offer packs are added as
 * scroll tabs, and UpdateTabs shows the tab buttons and fills activeTabs from how many tabs exist.
 */
using UnityEngine.UI;

public class UIOfferBankPopup : UIBankPopup
{
    public UIScrollRectBank scrollRect;
    public UIProductsContainer productsContainer;
    public UIPacksContainer packsContainer;
    public Button offersTabButton;
    public Button packsTabButton;
    public Button coinsTabButton;

    public override SpecialOfferLocation Location()
    {
        return SpecialOfferLocation.Default;
    }

    public override void OpenInit()
    {
        base.OpenInit();
        productsContainer.UpdateContainer();
        packsContainer.UpdateContainer();
        scrollRect.Init();
    }
    
    public override void AddPack(UIBaseSpecialOfferPopup pack)
    {
        base.AddPack(pack);
        scrollRect.AddTab(pack.transform);
    }

    public void UpdateTabs()
    {
        int tabs = scrollRect.GetSize();
        bool hasPackPage = packsContainer.Count() > 0;
        bool hasCoinsPage = tabs > 1;
        // Tabs are indexed coins 0, packs 1, offers 2; with packs present offers need 3 tabs, e.g.
        // 3 tabs shows all, 2 tabs shows coins and packs.
        bool hasOffersPage = tabs > 1 + (hasPackPage ? 1 : 0);
        
        offersTabButton.gameObject.SetActive(hasOffersPage);
        packsTabButton.gameObject.SetActive(hasPackPage);
        coinsTabButton.gameObject.SetActive(tabs > 1);

        // activeTabs is rebuilt in the order offers, packs, coins.
        scrollRect.activeTabs.Clear();
        if (hasOffersPage)
        {
            scrollRect.activeTabs.Add(scrollRect.tabs[2]);
        }
        if (hasPackPage)
        {
            scrollRect.activeTabs.Add(scrollRect.tabs[1]);
        }
        if (hasCoinsPage)
        {
            scrollRect.activeTabs.Add(scrollRect.tabs[0]);
        }
    }

    public override void RemovePack(UIBaseSpecialOfferPopup pack)
    {
        // Hides the pack's parent object and re-inits the scroll rect instead of removing the tab.
        pack.transform.parent.gameObject.SetActive(false);
        scrollRect.Init();
    }
}
