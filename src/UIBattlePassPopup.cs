/*
 * Battle pass popup. OnInit caches the battle pass part and the last shown goal before the base
 * init runs. InitElements builds free and paid reward cells into their two grids. Each
 * UpdateElements call converts currency to score, animates the bar from the old to the new
 * progress, publishes normalized progress and refreshes every cell. The info and key buttons close
 * this popup, open another event popup, and reopen this one when that popup returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ControlledLayout;
using TMPro;
using Products;
using UnityEngine.Events;

public class UIBattlePassPopup : UISpecialEventPopup
{
    [Header("UIBattlePassPopup")]
    public UIBattlePassRewardElement freeRewardElementTemplate;
    public UIBattlePassRewardElement paidRewardElementTemplate;
    public UIControlledGrid freeGrid;
    public UIControlledGrid paidGrid;
    public string infoPopupName;
    public string keyPopupName;
    protected InGameEvents.BattlePassPart m_BattlePassPart;
    /// <summary>
    /// A serializable subclass is needed so the float event can be bound in the Unity inspector.
    /// </summary>
    [Serializable]
    public class FloatEvent : UnityEvent<float>
    { }
    [SerializeField]
    public FloatEvent OnSetProgressNormalized;
    int lastShownGoal;
    protected List<UIBattlePassRewardElement> rewardElements = new List<UIBattlePassRewardElement>();
        

    protected override void OnInit(InGameEvents.CompositeEventItem specialEvent)
    {
        m_BattlePassPart = m_Item.GetPart<InGameEvents.BattlePassPart>();
        if(m_BattlePassPart != null)
        {
            lastShownGoal = m_BattlePassPart.LastShownGoal;
        }
        else
        {
            Debug.LogError("m_BattlePassPart is null");
        }
        base.OnInit(specialEvent);
    }

    public override void UpdateElements()
    {
        if (m_BattlePassPart != null)
        {
            // Progress is read before the conversion so the bar can animate from the old value.
            // With progress 40 becoming 55 and a maximum of 100, the bar runs from 40 to 55 and
            // 0.55 is published.
            int lastProgress = m_BattlePassPart.Progress;
            m_BattlePassPart.ConvertCurrencyToScore();
            var newProgress = m_BattlePassPart.Progress;
            if (descriptionText != null)
            {
                descriptionText.text = newProgress.ToString();
            }            
            if (progressBar)
            {
                progressBar.SetData(m_BattlePassPart.maxProgress, newProgress, lastProgress, true, false);
            }
            // Casting before dividing avoids integer division, which would turn 55 / 100 into 0.
            OnSetProgressNormalized.Invoke((float)(newProgress) / m_BattlePassPart.maxProgress);
            UpdateRewards();
            // Passing a goal only brings the cached lastShownGoal in line with the part.
            if (lastShownGoal != m_BattlePassPart.LastShownGoal)
            {
                OnGoalPassed();
            }
        }
        base.UpdateElements();
    }
    public override void InitElements()
    {
        if (m_BattlePassPart != null)
        {
            InitRewards();
            UpdateRewards();
        }
        if(progressBar is UIMultiProgressBarController)
        {
            InitMultiProgressBar();
        }
        base.InitElements();
    }
    /// <summary>
    /// Clearing first keeps repeated InitElements calls from duplicating cells. Layout is
    /// calculated once, after all cells are added.
    /// </summary>
    public void InitRewards()
    {
        Clear();
        for (int i = 0; i < m_BattlePassPart.rewards.Count; i++)
        {
            InstantiateRewardElement(m_BattlePassPart.rewards[i]);
        }
        freeGrid.CalculateLayout();
        paidGrid.CalculateLayout();
    }
    void Clear()
    {
        freeGrid.ClearAndDestroyChilds();
        paidGrid.ClearAndDestroyChilds();
        rewardElements.Clear();
    }


    /// <summary>
    /// The paid flag picks both the template and the grid. The pack is looked up in the reward part
    /// by rewardIndex, so that index must exist there.
    /// </summary>
    protected virtual void InstantiateRewardElement(InGameEvents.BattlePassPart.BattlePassRewardData rewardData)
    {
        var paid = rewardData.paid;
        UIBattlePassRewardElement template = !paid ? freeRewardElementTemplate : paidRewardElementTemplate;
        UIControlledGrid grid = !paid ? freeGrid : paidGrid;
        var newElement = this.InstantiateClone(template, grid.transform, Sibling.SetAsLastSibling);
        grid.AddChild(newElement.transform as RectTransform);
        rewardElements.Add(newElement);
        newElement.Init(m_BattlePassPart, rewardData, m_RewardPart.rewards[rewardData.rewardIndex].pack);
    }

    protected void InitMultiProgressBar()
    {
        var mutiProggresBar = progressBar as UIMultiProgressBarController;
        var goals = m_BattlePassPart.Goals;
        mutiProggresBar.Init(goals, m_BattlePassPart.Progress);
    }

    public void UpdateRewards()
    {
        foreach (var rewardElement in rewardElements)
        {
            rewardElement.UpdateElement();
        }
    }
    void OnGoalPassed()
    {
        lastShownGoal = m_BattlePassPart.LastShownGoal;
    }
    public void OnInfoClick()
    {
        OpenEventPopup(infoPopupName);
    }
    public void OnKeyClick()
    {
        OpenEventPopup(keyPopupName);
        AnalyticsController.Instance.Call<IBattlePassHandler>(x =>
        {
            var data = new DTOBattlePassWindow(m_BattlePassPart) { triggerId = "gold_key" };
            x.BattlePassWindow(data);
        });
        
    }
    /// <summary>
    /// An event window opened this way is first initialized with this event item. This popup then
    /// closes as accepted and hides the HUD, and it reopens on any callback from the opened popup.
    /// Nothing happens if no window has that name.
    /// </summary>
    public void OpenEventPopup(string popupName)
    {
        var infoPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(popupName);
        if (infoPopup != null)
        {
            if (infoPopup is UIEventWindow)
            {
                var eventWindow = infoPopup as UIEventWindow;
                eventWindow.Init(Item);
            }
            ClosePopupAccepted();
            HideHUD();

            infoPopup.OpenPopup(x =>
            {
                OpenPopup();

            });
        }
    }

    public override void OpenWindow()
    {
        base.OpenWindow();
        AnalyticsController.Instance.Call<IBattlePassHandler>(x =>
        {
            var data = new DTOBattlePassWindow(m_BattlePassPart) { triggerId = "open" };
            x.BattlePassWindow(data);
        });
    }
}
