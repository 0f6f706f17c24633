/*
 * Connects the streak event item to the match-3 level lifecycle, with each hook doing nothing
 * unless the item is active for the loaded level. OnInit caches the item, and StartLevel reports
 * its level to analytics. SetExtraBoosters opens the tier popup, waits until it is fully open,
 * then applies the reward pack and closes the popup after separate delays.
 * SendRewardsBeforeConvert advances the streak on a win. Exit, as the try-again handler, shows the
 * streak point popup and resets the streak when the player accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InGameEvents;
using Match3Engine.Core.EventSystem;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Streak
{
    [Assets.Scripts.Cutscene.NodeGroup("Streak")]
    public class StreavelraNixTaskLogic : CoreTaskLogicEventPart, ITryAgainHandler
    {
        public  float delayBeforeReward;
        public  float delayBeforeClose = 1;
        /// <summary>
        /// Window ids looked up in UIMainController.
        /// </summary>
        [SerializeField] protected string streakPointPopup = "StreakPoint3Popup";

        [SerializeField] protected string streavelraNixPopup = "StreavelraNixPopup";

        protected StreakEventItem m_SreakEventItem;
        public override bool IsLogicAvailable()
        {
            return m_SreakEventItem.IsActive;
        }

        public override void OnInit()
        {
            m_SreakEventItem = (StreakEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();
            // Skips when no item is cached or the loaded level is not one of the event's levels.
            if (m_SreakEventItem == null)
            {
                return;
            }

            if (!m_SreakEventItem.IsActive)
            {
                return;
            }
            if (MonoSingleton<Match3AnalyiticsController>.HasInstance) {
                MonoSingleton<Match3AnalyiticsController>.Instance.streakStep = m_SreakEventItem.CurrentLevel;
            }
        }

        public override IEnumerator SetExtraBoosters()
        {
            if (m_SreakEventItem.IsActive)
            {
                base.SetExtraBoosters();
                // The popup and reward need at least one win in the streak.
                if (m_SreakEventItem.CurrentLevel > 0)
                {
                    var streavelraNixWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIStreavelraNixPopup>(streavelraNixPopup);
                    streavelraNixWindow.OpenWindow();
                    // Both delays are counted from the moment the window is completely open.
                    yield return new WaitWhile(() => !streavelraNixWindow.IsWindowCompletelyOpen());
                    InvokeHelper.Invoke(UseReward, delayBeforeReward);
                    InvokeHelper.Invoke(streavelraNixWindow.CloseWindow, delayBeforeClose);
                }
            }
        }

        private void UseReward()
        {
            // GetReward is null below the lowest tier's Level, and then nothing is used.
            var streakReward = m_SreakEventItem.GetReward();
            if (streakReward)
            {
                streakReward.Use();
            }
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
        {
            if (m_SreakEventItem.IsActive)
            {
                base.SendRewardsBeforeConvert(rewards);
                // Each win reported here moves the streak up one step, capped at MaxLevel.
                m_SreakEventItem.OnLevelComplete();
            }
        }

        public bool CanShow()
        {
            // True only when the event is active for this level and at least one win has been
            // recorded.
            return m_SreakEventItem.IsActive && m_SreakEventItem.CurrentLevel != 0;
        }

      
        public void Exit(Action tryAgain, Action exit)
        {
            var popup = MonoSingleton<UIMainController>.Instance.GetWindow<UIStreakPointPopup>(streakPointPopup);
            popup.Init(m_SreakEventItem);
            // The streak resets only when the popup is accepted and a tryAgain action exists; the
            // reset happens before tryAgain runs.
            popup.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted && tryAgain != null)
                {
                    LoseLevel(m_SreakEventItem);
                    EventHelper.SafeCall(tryAgain);
                }
            });
        }

        /// <summary>
        /// Virtual so subclasses can change the loss rule; the item's Load also calls it.
        /// </summary>
        public virtual void LoseLevel(StreakEventItem streakEvent)
        {
            streakEvent.CurrentLevel = 0;
        }
    }
}
