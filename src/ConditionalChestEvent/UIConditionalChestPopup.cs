/*
 * Extends the chest popup for the conditional chest event with two views. The base view shows the
 * timer, the play button and a description holding the level target. The reward view hides those
 * and re-enables the animated chest items with their cached offsets. When a reward is received,
 * the animal trigger fires at once, the chest trigger after chestAnimationDelay, and the reward
 * popup after showRewardPopupDelay. Closing that reward popup finishes the event and accepts this
 * popup.
 */
using Chests;
using Match3Engine;
using System.Collections.Generic;
using UnityEngine;

namespace ConditionalChestEvent
{
    public class UIConditionalChestPopup : UIChestPopup, IIsAutoOpen
    {
        [Header("UIConditionalChestPopup")]
        [SerializeField]
        private GameObject _timer;

        [SerializeField]
        private GameObject _buttonPlay;

        private UIConditionalAnimatedSendingChest sendingChest;

        [SerializeField]
        private string _rewardWindowId = "RewardPopup";

        public override void OpenRewardPopupView (List<ChestPart> chestParts, int index)
        {
            IsOpenFromChest = false;
            _timer.SetActive(false);
            descriptionText.gameObject.SetActive(false);
            m_WindowBase.gameObject.SetActive(true);
            _buttonPlay.SetActive(false);
            for(int i = 0; i < m_UIItems.Count; i++)
            {
                var item = (UIAnimatedSendingChest)m_UIItems[i];
                // Offsets are taken from CachedAnimOffset at the same index, so it must hold at
                // least as many entries as m_UIItems.
                item.animOffset = CachedAnimOffset[i];
                item.gameObject.SetActive(true);
            }
        }

        public override void OpenBasePopupView()
        {
            base.OpenBasePopupView();
            _timer.SetActive(true);
            _buttonPlay.SetActive(true);
            descriptionText.gameObject.SetActive(true);
        }

        protected override void PlayReceiveReward (UISendingChest uiChest)
        {
            // The cast uses as, so for any other chest type sendingChest becomes null, nothing
            // plays, and ShowRewardPopup later does nothing.
            sendingChest = uiChest as UIConditionalAnimatedSendingChest;

            if(sendingChest != null)
            {
                sendingChest.animalAnimator.SetTrigger(sendingChest.showRewardAnimationAnimal);

                // Both delayed actions are scheduled here, each with its own delay value, so the
                // chest animation and the reward popup are not chained to each other.
                InvokeHelper.Invoke(() =>
                {
                    sendingChest.animator.SetTrigger(sendingChest.showRewardAnimationChest);
                }, sendingChest.chestAnimationDelay);

                InvokeHelper.Invoke(() =>
                {
                    ShowRewardPopup();
                }, sendingChest.showRewardPopupDelay);
            }
        }

        public void ShowRewardPopup ()
        {
            if(sendingChest != null)
            {
                var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIBaseRewardPopup>(_rewardWindowId);

                if(window != null)
                {
                    var chestPart = m_Item.GetPart<ConditionalChestPart>();

                    window.Products = chestPart.GetReward();
                    window.OpenPopup(x =>
                    {
                        chestPart.FinishEvent();
                        ClosePopupAccepted();
                    });
                }
            }
        }

        public override void OpenWindow()
        {
            base.OpenWindow();

            if(descriptionText != null)
            {
                // The localized label is a format string whose first placeholder receives the
                // chest part's step, so a step of 5 shows 5 as the number of levels to complete.
                descriptionText.text = string.Format(Language.Get(ConditionalChestsConstants.CONDITIONAL_CHEST_LABEL, "Events"),
                    m_Item.GetPart<ConditionalChestPart>().match3Data.step);
            }
        }
    }
}
