/*
 * Popup for picking a team badge from two scrolling strips, one of icons and one of backs. Icon
 * and Back are indexes into the controller's sprite arrays and drive the preview images. On the
 * first opening each strip is filled with one image per sprite and starts at the current team's
 * badge if there is one. Later openings only move the strips back to the stored indexes. Changing
 * a strip updates the index and the preview, and Save closes the popup as accepted.
 */
using ControlledLayout;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Teams
{
    public class UITeamBadgeSelectionPopup : UIPopupWindow
    {
        [SerializeField]
        protected Image badgeBack;
        [SerializeField]
        protected Image badgeIcon;

        public UIControlledGridInfinity iconLayout;
        public UIControlledGridInfinity backLayout;

        public InfinityScrollSnap iconScroll;
        public InfinityScrollSnap backScroll;

        /// <summary>
        /// Index into BadgeIcons; must stay within that array's length.
        /// </summary>
        public int Icon { get; set; }
        /// <summary>
        /// Index into BadgeBacks; must stay within that array's length.
        /// </summary>
        public int Back { get; set; }

        protected TeamsController teamsController;

        public override void OpenPopup(Action<PopupCallbackParameters> callback, bool queue = false)
        {
            base.OpenPopup(callback, queue);
            // UpdateIcon reads this field, so it is set before the preview and the strips are
            // drawn.
            teamsController = MonoSingleton<GameController>.Instance.TeamsController;
            UpdateIcon();
            InitScrolls();
        }

        public override void CloseWindow()
        {
            DeleteChildren();
            base.CloseWindow();
        }

        protected void UpdateIcon()
        {
            Sprite iconSprite = teamsController.BadgeIcons.array[Icon];
            Sprite backSprite = teamsController.BadgeBacks.array[Back];
            badgeBack.sprite = backSprite;
            badgeIcon.sprite = iconSprite;
        }

        private void InitScrolls()
        {
            // An empty layout means the strip has never been filled; the listener is added only
            // then, so reopening never adds a second handler.
            if (iconLayout.rectChildren.Count == 0)
            {
                int current = Icon;
                // When the player has a team, the strip starts at that team's icon instead of the
                // stored Icon.
                if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
                {
                    current = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.BadgeIcon;
                }
                InitScroll(iconScroll, iconLayout, MonoSingleton<GameController>.Instance.TeamsController.BadgeIcons, current);
                iconLayout.onCurrentChange.AddListener(OnIconChanged);
            }
            else
            {
                // Already filled: just scroll back to the stored index.
                iconScroll.SetPosition(Icon);
            }
            if (backLayout.rectChildren.Count == 0)
            {
                int current = Back;
                if (MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam != null)
                {
                    current = MonoSingleton<GameController>.Instance.TeamsController.CurrentTeam.BadgeBack;
                }
                InitScroll(backScroll, backLayout, MonoSingleton<GameController>.Instance.TeamsController.BadgeBacks, current);
                backLayout.onCurrentChange.AddListener(OnBackChanged);
            }
            else
            {
                backScroll.SetPosition(Back);
            }
        }

        private void InitScroll(InfinityScrollSnap scroll, UIControlledGridInfinity layout, SpriteArraySO sprites, int current)
        {
            // Repeats the emptiness check, so calling it on a filled layout only sets the
            // position.
            if (layout.rectChildren.Count == 0)
            {
                for(int i = 0; i < sprites.array.Length; i++)
                {
                    GameObject itemGO = new GameObject();
                    Image icon = itemGO.AddComponent<Image>();
                    icon.sprite = sprites.array[i];
                    // Setting the parent keeps the world transform, so the local scale is reset to
                    // one next.
                    itemGO.transform.parent = layout.transform;
                    itemGO.transform.localScale = Vector3.one;
                    layout.AddChild(itemGO.transform as RectTransform);
                }

                // Layout is calculated once, after all children have been added.
                layout.CalculateLayout();
            }
            
            scroll.SetPosition(current);
        }

        public void OnIconChanged(int value)
        {
            Icon = value;
            UpdateIcon();
        }

        public void OnBackChanged(int value)
        {
            Back = value;
            UpdateIcon();
        }

        /// <summary>
        /// Closes with an Accepted result; Icon and Back hold the chosen indexes.
        /// </summary>
        public void SaveButtonClick()
        {
            DeleteChildren();
            CloseWindow(new PopupCallbackParameters { CallbackType = PopupCallbackType.Accepted});
        }

        private void DeleteChildren()
        {
        }
    }
}
