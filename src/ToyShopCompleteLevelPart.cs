/*
 * On opening, picks a toy not yet received at random, saves it on the event part and reports it to
 * analytics, then shows a Spine character with that toy's skin in place of the HUD's win skeleton.
 * If the event is inactive nothing opens, and if every toy is already received the window closes
 * at once. toyShopId from GetNewToy indexes skinsName, so skinsName needs one entry per toy index.
 * The window itself closes right after the swap, while OnEndSession restores the HUD skeleton
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using ItemShop;
using UnityEngine;

public class ToyShopCompleteLevelPart : UIEventWindow
{
    public Spine.Unity.SkeletonAnimatorGraphic spine;
    public string startAnimationName;
    public string idleAnimationName;
    public List<string> skinsName;

    private ItemShopEventItem m_toyShopEventItem;
    private ItemShopEventPart m_toyShopEventPart;
    private int toyShopId;

    public override void Init(InGameEvents.CompositeEventItem item)
    {
        base.Init(item);
    }

    public override void OpenWindow()
    {
        m_toyShopEventItem = m_Item as ItemShopEventItem;
        // An inactive event leaves the window closed without calling the base open.
        if (!m_toyShopEventItem.IsActive)
            return;

        base.OpenWindow();
        m_toyShopEventPart = m_toyShopEventItem.GetPart<ItemShopEventPart>();
        GetNewToy();
        if (toyShopId >= 0)
        {
            StartCoroutine(ShowRoutine());
        }
        else
        {
            CloseWindow();
        }
    }

    private void GetNewToy()
    {
        var leftItems = new List<int>();
        // Collects the indices 0 to itemsCount-1 not yet received; with 5 toys and 0 and 2
        // received, the pick comes from 1, 3 and 4.
        for (int i = 0; i < m_toyShopEventPart.itemsCount; i++)
        {
            if (!m_toyShopEventPart.IsReceivedToy(i))
                leftItems.Add(i);
        }
        if (leftItems.Count > 0)
        {
            toyShopId = leftItems[Random.Range(0, leftItems.Count)];
            m_toyShopEventPart.SaveToy(toyShopId);
            MonoSingleton<AnalyticsController>.Instance.Call<IToyShopHandler>(x =>
            {
                var data = new DTOEventToyShop();
                data.toyId = toyShopId;
                data.toyCollected = m_toyShopEventPart.ReceivedToys.Count;

                x.EventToyShop(data);
            });
        }
        else
        {
            // -1 tells OpenWindow that nothing is left, so it closes instead of showing.
            toyShopId = -1;
        }
    }

    protected virtual IEnumerator ShowRoutine()
    {
        MonoSingleton<HUDController>.Instance.characterWinSkeleton.gameObject.SetActive(false);
        spine.gameObject.transform.position = MonoSingleton<HUDController>.Instance.characterWinSkeleton.gameObject.transform.position;
        spine.gameObject.SetActive(true);
        spine.SetSkin(skinsName[toyShopId]);
        spine.SetTrigger("active");
        spine.transform.parent = MonoSingleton<HUDController>.Instance.characterWinSkeleton.transform.parent;

        // OnEndSession is handed to InvokeHelper with a WaitUntil on the HUD object becoming
        // inactive.
        CloseWindow();
        InvokeHelper.Invoke(OnEndSession, new WaitUntil(
            () =>
            {
                return !MonoSingleton<HUDController>.Instance.gameObject.activeSelf;
            }
        ));
        yield return null;
    }

    private void OnEndSession()
    {
        MonoSingleton<HUDController>.Instance.characterWinSkeleton.gameObject.SetActive(true);
        spine.gameObject.SetActive(false);
    }
}
