/*
 * Toy shop notification that shows only the small icon of the toy last added, opens the event's
 * main popup when selected, and hides itself on a timer update once the reward part is no longer
 * available.
 */
using TMPro;
using UnityEngine;

public class ToyShopNotification : UIEventNotification, ILocalize
{
    protected ItemShop.ItemShopEventItem m_toyShopEventItem;
    protected ItemShop.ItemShopEventPart m_toyShopEventPart;
    
    
    public GameObject[] smallObjects;
    [SerializeField]
    protected FlyAnimationWithTextData flyAnimation;
    
    protected RewardPart m_rewardPart;

    public override void Init(InGameEvents.EventItem item)
    {
        m_toyShopEventItem = (ItemShop.ItemShopEventItem) item;
        m_toyShopEventPart = m_toyShopEventItem.GetPart<ItemShop.ItemShopEventPart>();
        m_rewardPart = (item as InGameEvents.CompositeEventItem).GetPart<RewardPart>();
        // Every icon but the one at lastAddedItem is turned off, so with -1 none stays on.
        for (int i = 0; i < smallObjects.Length; i++)
        {
            if (i == m_toyShopEventPart.lastAddedItem)
            {
                smallObjects[i].SetActive(true);
            }
            else
            {
                smallObjects[i].SetActive(false);
            }
        }
            
        base.Init(item);
    }

    public override void OnSelect()
    {
        m_toyShopEventItem.ShowMainPopup();
    }
    
    protected override void UpdateTimerText()
    {
        // The notification is hidden, but the base timer update still runs.
        if (!m_rewardPart.IsAvailable)
        {
            gameObject.SetActive(false);
           
        }
        base.UpdateTimerText();
    }
    
    public void OnLanguageSwitch()
    {
        
    }
}
