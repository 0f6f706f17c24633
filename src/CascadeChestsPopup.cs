/*
 * Drives the cascade chests event popup. Each UpdateElements call shows the sign for the upcoming
 * chest, applies that chest's skin and key, and fills the progress bar for the current tier.
 * Unlike the level-complete window, chest selection here uses a strict comparison, so reaching a
 * level exactly moves on to the next chest. The tooltip shows the products of that same chest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Products;
using ControlledLayout;
using Spine.Unity;
using Match3Engine;

public class CascadeChestsPopup : UISpecialEventPopup
{
    [SerializeField]
    protected SkeletonAnimatorGraphic chestSpine;
    [SerializeField]
    protected GameObject signBoard;
    [SerializeField]
    protected List<GameObject> nextChests;
    [SerializeField]
    protected Transform tooltipPosition;
    [SerializeField]
    protected string tooltipPopupName;
    [SerializeField]
    protected string[] skinsName;
    [SerializeField]
    protected GameObject[] keys;
    
    private InGameEvents.CollectEventItem m_collectItem;

    public override void Init(InGameEvents.CompositeEventItem specialEvent)
    {
        base.Init(specialEvent);
        m_collectItem = m_Item as InGameEvents.CollectEventItem;
    }

    public override void CloseWindow()
    {
        base.CloseWindow();
    }
    public override void UpdateElements()
    {
        base.UpdateElements();
        CheckNextChest();
        SetNewChestSkins();
        SetProgressBar();
    }
    /// <summary>
    /// The sign board is hidden only at the last chest. Otherwise exactly the nextChests entry at
    /// the chest index is shown.
    /// </summary>
    protected void CheckNextChest()
    { 
        int chestNumb = GetChestNumber();
        if (chestNumb != m_RewardPart.rewards.Count - 1)
        {
            signBoard.SetActive(true);
            for (int i = 0; i < nextChests.Count; i++)
            {
                if (i == chestNumb)
                {
                    nextChests[i].SetActive(true);
                }
                else
                {
                    nextChests[i].SetActive(false);
                }
            }
        }
        else
        {
            signBoard.SetActive(false);
        }
    }
    protected void SetNewChestSkins()
    {
        // The clamp keeps the index at zero or above. GetChestNumber returns -1 only when the
        // reward list is empty.
        int chestNumb = Mathf.Clamp(GetChestNumber(), 0, Int32.MaxValue);
        if (chestSpine.initialSkinName != skinsName[chestNumb])
        {
            chestSpine.initialSkinName = skinsName[chestNumb];
            chestSpine.Initialize(true);
        }
        SetKey(chestNumb);
    }
    protected void SetKey(int number)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            keys[i].SetActive(false);
        }
        keys[number].SetActive(true);
    }
    /// <summary>
    /// Returns the first reward whose level is still above the progress. With levels 3, 6 and 9,
    /// progress 3 gives 1, and progress 9 or more gives 2.
    /// </summary>
    protected int GetChestNumber()
    {
        for (int i = 0; i < m_RewardPart.rewards.Count; i++)
        {
            if (m_collectItem.Progress < m_RewardPart.rewards[i].level)
            {
                return i;
            }
        }
        return m_RewardPart.rewards.Count - 1;
    }

    /// <summary>
    /// Opens the tooltip with the current chest's products, anchored at tooltipPosition's world
    /// position.
    /// </summary>
    public void ShowTooltip()
    {
        RewardEventData reward = null;
        reward = m_RewardPart.rewards[GetChestNumber()];
        if (reward != null)
        {
            var wnd = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>(tooltipPopupName);
            wnd.SetData(reward.pack.Products, tooltipPosition.position);
            wnd.OpenPopup();
        }

    }

    /// <summary>
    /// Values are relative to the previous reward's level. With levels 3, 6 and 9 and progress 6,
    /// the chest is 2, so need is 3 and current is 0.
    /// </summary>
    protected void SetProgressBar()
    {
        int chestNumber = GetChestNumber();
        int needValue, currentValue, lastValue;
        if (chestNumber == 0)
        {
            needValue = m_RewardPart.rewards[chestNumber].level;
            currentValue = m_collectItem.Progress;
            lastValue = m_collectItem.LastProgress;
        }
        else
        {
            needValue = m_RewardPart.rewards[chestNumber].level - m_RewardPart.rewards[chestNumber - 1].level;
            currentValue = m_collectItem.Progress - m_RewardPart.rewards[chestNumber - 1].level;
            lastValue = m_collectItem.LastProgress - m_RewardPart.rewards[chestNumber - 1].level;
        }  
        progressBar.SetData(needValue, currentValue, lastValue, true, false);
    }
    /// <summary>
    /// Escape accepts the popup instead of cancelling it.
    /// </summary>
    public override void TryCloseWindowByEscapeButton()
    {
         ClosePopupAccepted();
    }

    /// <summary>
    /// Starts a default match-3 game only while hideHUDOnOpen is set. The tasks-for-level popup
    /// clears that flag while it is open.
    /// </summary>
    public void OnMatch3ButtonClick()
    {

        if (hideHUDOnOpen)
            MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI").OnStartMatch3ButtonClick(Match3Type.Default, string.Empty);
        
    }
}
