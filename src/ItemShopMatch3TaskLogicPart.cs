/*
 * Core-task logic for item shop match-3 levels: it is available only while the event's IsActive
 * matches the current level, and finishing a level opens the window named by m_WindowId, completes
 * the level, then waits for that window to close.
 */
using System.Collections;
using Assets.Scripts.Cutscene;
using InGameEvents;
using ItemShop;
using UnityEngine;

[NodeGroup("ItemShop")]
public class ItemShopMatch3TaskLogicPart : CoreTaskLogicEventPart
{
    [SerializeField]
    protected string m_WindowId;
    protected ItemShopEventItem m_ItemShopEventItem;
    protected UIBaseWindow m_SubPartsContainer;

    public override void OnInit()
    {
        m_ItemShopEventItem = (ItemShopEventItem)EventItem;
    }

    public override IEnumerator FinishLevelRoutine()
    {
        m_SubPartsContainer = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseWindow>(m_WindowId);
        m_SubPartsContainer.OpenWindow();

        CompleteLevel();

        // The !m_SubPartsContainer check also ends the wait if the window object is destroyed,
        // since Unity's object bool is false then.
        yield return new WaitUntil(() => !m_SubPartsContainer || m_SubPartsContainer.IsWindowCompletelyClosed());
        yield return null;
    }

    public override bool IsLogicAvailable()
    {
        return m_ItemShopEventItem.IsActive;
    }
}
