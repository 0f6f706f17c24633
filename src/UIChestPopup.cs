/*
 * Popup that shows one animated chest per available chest part and runs the claim sequence for the
 * chest the player picks. InitElements builds the chests once. UpdateElements then refreshes their
 * buttons and progress bars, adds chests for parts that became available, and can auto-claim.
 * Clicking a claimable chest moves it to a presentation root and flies it there. When the flight
 * ends it opens, sends its rewards, and marks the reward used. OnClose puts the chest back and
 * closes the window. During the opening animation the window picks either the reward view or the
 * base view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Purchasing;
using CustomTween;

public class UIChestPopup : UISpecialEventPopup
{
    [Header("UIChestPopup")]
    public bool isShouldShowTooltip;

    [SerializeField]
    protected CanvasGroup m_WindowBase;

    protected Chests.ChestEventItem m_ChestItem;
    protected List<UISendingChest> m_UIItems = new List<UISendingChest>();

    [SerializeField]
    protected ChestMask m_Back;

    [SerializeField]
    protected RectTransform m_ChestsRoot;
    [SerializeField]
    protected RectTransform m_ShowChestsRoot;
    [SerializeField]
    protected RectTransform m_ChestsProductsRoot;

    private bool isInit = false;
    /// <summary>
    /// Holds one slot per chest part, filled by CreateChest with each chest's original animOffset.
    /// OpenBasePopupView restores the offsets from it after the reward view has overridden them.
    /// </summary>
    private float[] cachedAnimOffset;
    /// <summary>
    /// Delay passed to InvokeHelper.Invoke before the presented chest opens.
    /// </summary>
    private float openOffset = 1.5f;
    /// <summary>
    /// cachedSiblingIndex and cachedScale are saved in OnClick before the chest is reparented, and
    /// OnClose restores them.
    /// </summary>
    private int cachedSiblingIndex;
    private Vector3 cachedScale = Vector3.zero;

    /// <summary>
    /// Set by OpenRewardPopupView and cleared by OpenBasePopupView. While set, UpdateElements does
    /// nothing and the click flight is completed at once.
    /// </summary>
    private bool isOpenFromChest = false;

    public float[] CachedAnimOffset { get => cachedAnimOffset; set => cachedAnimOffset = value; }
    public bool IsOpenFromChest { get => isOpenFromChest; set => isOpenFromChest = value; }

    [SerializeField]
    private bool isAutoGetReward = false;

    public override void InitElements()
    {
        base.InitElements();

        m_ChestItem = m_Item as Chests.ChestEventItem;

        // Guards against building a second set of chests when InitElements runs again.
        if (!isInit)
        {
            var parts = m_ChestItem.GetParts<Chests.ChestPart>();

            cachedAnimOffset = new float[parts.Count];

            for (var i = 0; i < parts.Count; i++)
            {
                CreateChest(parts[i], i);
            }

            isInit = true;
        }
    }

    protected void CreateChest(Chests.ChestPart part, int i, bool active = false)
    {
        if (part.IsChestAvailable)
        {
            // Chests created later by UpdateElements pass active = true so they appear
            // immediately.
            var chest = this.InstantiateClone(part.GetChest(), m_ChestsRoot, Sibling.SetAsLastSibling, active) as UIAnimatedSendingChest;
            chest.ProductsRoot = m_ChestsProductsRoot;

            // Each lambda captures its part, so every chest callback knows which part it belongs
            // to.
            chest.OnOpen += (chest) => OnOpen(chest, part);
            chest.OnClose += (chest) => OnClose(chest, part);
            chest.OnSendComplete += (chest) => OnSendComplete(chest, part);
            chest.OnClick += (chest) => OnClick(chest, part);
            chest.OnShowTooltip += (chest) => OnTooltipClick(chest, part);

            chest.OnProductsShown += OnProductsShown;

            cachedAnimOffset[i] = chest.animOffset;

            m_UIItems.Add(chest);
        }
    }

    protected void OnOpen(UIChest chest, Chests.ChestPart part)
    {
        var animChest = chest as UIAnimatedSendingChest;

        animChest.Init(part.GetReward());
        // SendRewards ends by calling CompleteSend, which reaches OnSendComplete below.
        animChest.SendRewards();
    }

    protected void OnClose(UIChest chest, Chests.ChestPart part)
    {
        // Undoes what OnClick set up: sorting, the escape block, the chest's parent, sibling
        // index, scale and input, and the back click callback. It then hides the window base and
        // closes the popup.
        m_Back.OverrideSorting = false;
        _preventEscape = false;

        var animatedChest = chest as UIAnimatedSendingChest;

        animatedChest.OverrideSorting = false;
        animatedChest.Interactable = true;

        animatedChest.transform.parent = m_ChestsRoot;
        animatedChest.transform.SetSiblingIndex(cachedSiblingIndex);
        animatedChest.transform.localScale = cachedScale;

        animatedChest.IsOpenButtonOn = true;

        m_Back.ResetClickCallback();

        m_WindowBase.gameObject.SetActive(false);

        CloseWindow();
    }

    protected void OnProductsShown(UIChest chest)
    {
        m_Back.IsTextEnabled = true;
    }

    protected void OnSendComplete(UIChest chest, Chests.ChestPart part)
    {
        // Checked again so the reward is used only if the part is still claimable when sending
        // finishes.
        if (part.CanGetReward)
        {
            part.UseReward();
        }
    }

    protected void OnClick(UIChest chest, Chests.ChestPart part)
    {
        var animatedChest = chest as UIAnimatedSendingChest;

        if (part.CanGetReward)
        {
            m_Back.OverrideSorting = true;

            m_Back.mainTarget = animatedChest.transform;

            // Cached before reparenting, so OnClose can put the chest back in the same slot and at
            // the same size.
            cachedSiblingIndex = animatedChest.transform.GetSiblingIndex();
            cachedScale = animatedChest.transform.localScale;

            animatedChest.transform.parent = m_ShowChestsRoot;

            animatedChest.OverrideSorting = true;
            animatedChest.IsOpenButtonOn = false;

            animatedChest.progressBar.gameObject.SetActive(false);

            var tween = animatedChest.productFlyHelper.Play(animatedChest.transform, animatedChest.transform.position, m_ShowChestsRoot.position, "ShowChest", null, m_WindowBase);

            // Runs once the chest has flown to the show root. Clicking the back then sets
            // isForceCompleteSend, the chest opens after openOffset seconds (1.5 by default),
            // escape is blocked, and a ReceivedReward analytics event is sent.
            tween.OnComplete(() =>
            {
                    m_Back.SetClickCallback(() =>
                    {
                        animatedChest.isForceCompleteSend = true;
                    });

                    m_Back.IsTextEnabled = false;

                    animatedChest.Interactable = false;

                    InvokeHelper.Invoke(animatedChest.Open, openOffset);

                _preventEscape = true;

                DTOSpecialEvent data = new DTOSpecialEvent();
                data.TaskId = m_ChestItem.id;
                data.TaskActionId = "ReceivedReward";

                var group = MonoSingleton<Match3AnalyiticsController>.Instance.GetLevelGroupByTypeAndKey(part.match3Data.type, part.match3Data.key);
                // TypeId is -1 when no level group matches the part's type and key.
                data.TypeId = group != null ? group.typeId : -1;

                // Integer division rounds CurrentLevel down to a multiple of step. For example,
                // CurrentLevel 17 with step 5 gives 15.
                data.LevelsTillNextReward = (part.CurrentLevel / part.match3Data.step) * part.match3Data.step;

                var rewards = part.GetReward();
                for (int i = 0; i < rewards.Count; i++)
                {
                    var reward = rewards[i];
                    data.rewards.Add(new DTOSpecialEvent.SReward
                    {
                        id = reward.Source.Id,
                        amount = reward.Count
                    });
                }

                MonoSingleton<AnalyticsController>.Instance.Call<ISpecialEventHandler>(x => x.SpecialEvent(data));
            });

            if (isOpenFromChest)
            {
                // Completing the tween runs its OnComplete at once, skipping the flight in the
                // reward view.
                tween.Complete();
            }
        }
        else if (isShouldShowTooltip)
        {
            var tooltipWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("ChestEventRewardTooltip");

            tooltipWindow.SetData(part.GetReward(), animatedChest.TooltipPosition.position);
            // The tooltip closes together with this window. The handler is removed when the
            // tooltip closes so it does not stay subscribed.
            OnWindowClosed += tooltipWindow.CloseWindow;

            tooltipWindow.OpenPopup((x) =>
            {
                OnWindowClosed -= tooltipWindow.CloseWindow;
            });
        }
    }

    protected void OnTooltipClick(UIChest chest, Chests.ChestPart part)
    {
        // Same tooltip path as the non-claimable branch of OnClick, reached through the chest's
        // tooltip event.
        if (!part.CanGetReward && isShouldShowTooltip)
        {
            var animatedChest = chest as UIAnimatedSendingChest;

            var tooltipWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIRewardTooltipPopup>("ChestEventRewardTooltip");

            tooltipWindow.SetData(part.GetReward(), animatedChest.TooltipPosition.position);
            OnWindowClosed += tooltipWindow.CloseWindow;

            tooltipWindow.OpenPopup((x) =>
            {
                OnWindowClosed -= tooltipWindow.CloseWindow;
            });
        }
    }

    public override void UpdateElements()
    {
        base.UpdateElements();

        if (!isOpenFromChest)
        {
            var parts = m_ChestItem.GetParts<Chests.ChestPart>();

            for (var i = 0; i < parts.Count; i++)
            {
                var part = parts[i];

                if (part.IsChestAvailable)
                {
                    // Appends a chest for a part that became available after init, relying on
                    // m_UIItems indices matching part indices. For example, with three chests and
                    // part 3 now available, chest 3 is created.
                    if (m_UIItems.Count == i)
                    {
                        CreateChest(part, i, true);
                    }

                    var chest = m_UIItems[i];

                    // The open button appears only for a claimable chest that uses a button.
                    // Otherwise the progress bar shows CurrentProgress out of step.
                    if (part.CanGetReward && chest.useButton)
                    {
                        chest.IsOpenButtonOn = true;
                        chest.progressBar.gameObject.SetActive(false);
                    }
                    else
                    {
                        chest.IsOpenButtonOn = false;
                        chest.progressBar.gameObject.SetActive(true);
                        chest.progressInfo.text = string.Format(Language.Get("ChestEvent.ProgressBar", "Events"), part.CurrentProgress, part.match3Data.step);
                        chest.progressBar.SetData(part.match3Data.step, part.CurrentProgress, part.CurrentProgress, false, false);
                    }

                    if (part.autoChestRewardMode)
                    {
                        if (part.CanGetReward)
                        {
                            PlayReceiveReward(chest);
                            // Only the first claimable auto-reward chest is clicked. The loop
                            // stops, so later parts are not refreshed on this pass.
                            break;
                        }
                    }
                }
            }
        }
    }

    public override void OpenWindow()
    {
        // Subscribed on open and removed in CloseWindow so repeated openings do not stack the
        // handler.
        OnCurrentWindowState += OnOpenWindow;

        base.OpenWindow();
    }

    public override void CloseWindow()
    {
        OnCurrentWindowState -= OnOpenWindow;

        base.CloseWindow();
    }

    private void OnOpenWindow(UIBaseWindow.WindowState state)
    {
        if (state == WindowState.OpenAnimation)
        {
            var parts = m_ChestItem.GetParts<Chests.ChestPart>();

            int availableIndex = parts.FindIndex(x => x.CanGetReward);

            // The reward view is chosen only when some part is claimable and isAutoGetReward is
            // set. A FindIndex result of -1 falls back to the base view.
            if (availableIndex != -1 && isAutoGetReward)
            { 
                OpenRewardPopupView(parts, availableIndex);
            }
            else
            {                
                OpenBasePopupView();                
            }
        }
    }

    protected virtual void PlayReceiveReward(UISendingChest uiChest)
    {
        uiChest.Click();
    }

    public virtual void OpenBasePopupView()
    {
        isOpenFromChest = false;

        m_WindowBase.gameObject.SetActive(true);

        for (var i = 0; i < m_UIItems.Count; i++)
        {
            UIAnimatedSendingChest chest = m_UIItems[i] as UIAnimatedSendingChest;

            // Restores the offset saved at creation and puts back the default skin only if the
            // reward view swapped it, avoiding a needless Initialize.
            chest.animOffset = cachedAnimOffset[i];

            if (chest.skeletonGraphic.initialSkinName != chest.defaultSkinName)
            {
                chest.skeletonGraphic.initialSkinName = chest.defaultSkinName;
                chest.skeletonGraphic.Initialize(true);
            }

            chest.gameObject.SetActive(true);            
        }
    }

    public virtual void OpenRewardPopupView(List<Chests.ChestPart> chestParts, int index)
    {
        m_WindowBase.gameObject.SetActive(false);

        m_Back.gameObject.SetActive(true);

        isOpenFromChest = true;

        // Creates the chest when it is exactly the next missing one, for example index 2 with two
        // chests already built.
        if (index == m_UIItems.Count && index < chestParts.Count)
        {
            CreateChest(chestParts[index], index);
        }

        for (var i = 0; i < m_UIItems.Count; i++)
        {
            UIAnimatedSendingChest chest = m_UIItems[i] as UIAnimatedSendingChest;

            if (i != index)
            {
                chest.gameObject.SetActive(false);
            }
            else 
            {
                // Shows only the chosen chest with the special skin and clicks it. Because
                // isOpenFromChest is already true, OnClick completes its flight at once.
                chest.animOffset = 0.5f;

                chest.skeletonGraphic.initialSkinName = chest.specialSkinName;
                chest.skeletonGraphic.Initialize(true);

                chest.gameObject.SetActive(true);

                chest.Click();
            }
        }
    }

    public override void OnStartLevel()
    {
        base.OnStartLevel();

        UIGameWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");

        // Starting a level from this popup goes through the game window's match-3 start button
        // handler.
        window.OnStartMatch3ButtonClick();
    }
}
