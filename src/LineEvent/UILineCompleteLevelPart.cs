using System.Collections.Generic;
using CustomTween;
using DG.Tweening;
using Products;
using TMPro;
using UnityEngine;

namespace LineEvent
{
    /// <summary>
    /// The line event's part of the level-complete window: the line with the player's level label
    /// (the parrot walks with it) and one chest per reward level. Once the window is open, the label
    /// goes to the level just reached; on a reward level that level's chest is then sent: it flies
    /// to the centre, opens and pays its products. The parent window is shifted by
    /// parentWindowOffset while the part shows, and put back when it closes.
    /// </summary>
    public class UILineCompleteLevelPart : UIEventWindow
    {
        private const string MOVE_CHEST = "MoveChest";

        public Vector2 parentWindowOffset;

        [SerializeField] protected TMP_Text levelLabel;
        [SerializeField] protected UILineProgressBar progressBar;
        [SerializeField] protected GameObject parrot;
        [SerializeField] protected Transform levelLabelParrotPosition;
        [SerializeField] protected DOTweenHelper lineTweenHelper;

        [SerializeField] protected ChestMask m_Back;
        [SerializeField] protected RectTransform centerPlacement;
        [SerializeField] protected RectTransform productsRoot;
        [SerializeField] protected List<RectTransform> chestPlacements = new List<RectTransform>();
        [SerializeField] protected List<UIAnimatedSendingChest> m_Chests = new List<UIAnimatedSendingChest>();

        protected LineEventItem m_LineEventItem;
        protected LineEventPart part;
        protected List<ProductsPackWithLevel> rewards = new List<ProductsPackWithLevel>();
        protected Tween tween;
        protected bool wasWindowBaseMoved;

        [System.NonSerialized] private bool chestsCreated;
        private UIAnimatedSendingChest currentChest;

        public override void Init(InGameEvents.CompositeEventItem item)
        {
            base.Init(item);
            m_LineEventItem = item as LineEventItem;
            // Unsubscribed when this part is destroyed (the base window reports it as a state;
            // a Unity OnDestroy here would hide the base window's own).
            UIBaseWindow parentWindow = ParentWindow;
            parentWindow.OnCurrentWindowState += OnCurrentWindowStateChanged;
            OnCurrentWindowState += state =>
            {
                if (state == UIBaseWindow.WindowState.Destroyed)
                {
                    parentWindow.OnCurrentWindowState -= OnCurrentWindowStateChanged;
                }
            };
        }

        /// <summary>
        /// The chests are cloned from the active part's UI chests on the first open, one per
        /// reward level, each holding that level's products.
        /// </summary>
        public override void OpenWindow()
        {
            part = m_LineEventItem.GetActivePart();
            if (!part)
            {
                return;
            }

            if (!chestsCreated)
            {
                List<UIChest> chests = part.UIChests;
                List<ProductsPackWithLevel> childPacks = part.Reward.ChildPacks;
                for (int i = 0; i < chests.Count && i < childPacks.Count; i++)
                {
                    if (chests[i] == null)
                    {
                        continue;
                    }
                    RectTransform placement = i < chestPlacements.Count ? chestPlacements[i] : null;
                    var newChest = this.InstantiateClone(chests[i], placement, Sibling.SetAsLastSibling, true, false) as UIAnimatedSendingChest;
                    newChest.Init(childPacks[i].Products);
                    newChest.progressInfo.text = childPacks[i].Level.ToString();
                    m_Chests.Add(newChest);
                }
                chestsCreated = true;
            }

            base.OpenWindow();
        }

        /// <summary>
        /// The label is put straight on the bar's target; the chest is sent after.
        /// </summary>
        protected virtual void UpdateParrotPosition()
        {
            levelLabel.transform.parent.position = progressBar.TargetPosition;
            parrot.transform.position = levelLabelParrotPosition.position;
            SendChest();
        }

        protected void OnCurrentWindowStateChanged(UIBaseWindow.WindowState windowState)
        {
            if (windowState == UIBaseWindow.WindowState.Closed && wasWindowBaseMoved)
            {
                ParentWindow.windowBase.anchoredPosition -= parentWindowOffset;
                wasWindowBaseMoved = false;
            }

            if (windowState == UIBaseWindow.WindowState.Opened && part && part.IsActive && part.IsAvailable)
            {
                levelLabel.text = m_LineEventItem.CurrentLevel.ToString();
                progressBar.SetData(m_LineEventItem.CurrentLevel);
                UpdateParrotPosition();
            }
        }

        /// <summary>
        /// Nothing is sent unless the level reached is a reward level with a chest.
        /// </summary>
        protected void SendChest()
        {
            int index;
            if (!part.IsOnKeyLevel(out index) || index >= m_Chests.Count)
            {
                return;
            }

            currentChest = m_Chests[index];
            currentChest.OverrideSorting = true;
            currentChest.ProductsRoot = productsRoot;
            currentChest.OnOpen -= OnOpen;
            currentChest.OnOpen += OnOpen;
            currentChest.OnClose -= OnClose;
            currentChest.OnClose += OnClose;
            currentChest.OnSendComplete -= OnSendComplete;
            currentChest.OnSendComplete += OnSendComplete;
            currentChest.progressInfo.gameObject.SetActive(false);
            currentChest.Interactable = false;

            ParentWindow.PreventWindowEscape(true);
            var moveTween = lineTweenHelper.Play(currentChest.transform, currentChest.transform.position, centerPlacement.position, MOVE_CHEST);
            moveTween.OnComplete(() =>
            {
                m_Back.gameObject.SetActive(true);
                m_Back.OverrideSorting = true;
                m_Back.mainTarget = currentChest.transform;
                // Clicking the backdrop skips the send animation.
                m_Back.SetClickCallback(() =>
                {
                    currentChest.isForceCompleteSend = true;
                });
                currentChest.Open();
            });
        }

        protected void OnOpen(UIChest chest)
        {
            ((UIAnimatedSendingChest)chest).SendRewards();
        }

        /// <summary>
        /// The products are paid when the chest has sent them; the other chests can be clicked
        /// again.
        /// </summary>
        protected void OnSendComplete(UIChest chest)
        {
            part.UseReward();
            m_Back.ResetClickCallback();
            for (int i = 0; i < m_Chests.Count; i++)
            {
                if (chest != m_Chests[i])
                {
                    m_Chests[i].Interactable = true;
                }
            }
        }

        protected void OnClose(UIChest chest)
        {
            chest.OverrideSorting = false;
            chest.gameObject.SetActive(false);
            m_Back.OverrideSorting = false;
            m_Back.gameObject.SetActive(false);
            ParentWindow.PreventWindowEscape(false);
        }
    }
}
