/*
 * Treasures match-3 logic that acts only while the event item has an active part. It applies a
 * reward scaled by level as extra boosters and advances the treasures level when rewards are sent.
 * It also asks for confirmation before the player quits, and resets progress when they do.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Products;
using InGameEvents;

namespace Treasures
{
    [NodeGroup("Treasures")]
    public class TreasuresMatch3TaskLogic : Match3TaskLogicEventPart
    {
        public const string POPUP_TREASURES_QUIT = "TreasuresQuitPopup";

        protected TreasuresEventItem m_TreasuresEventItem;

        public override void OnInit()
        {
            m_TreasuresEventItem = (TreasuresEventItem) EventItem;
        }

        public override void SetExtraBoosters()
        {
            var activePart = m_TreasuresEventItem.GetActivePart();
            
            if (activePart != null)
            {
                base.SetExtraBoosters();

                // Level 0 gets no bonus; each reward send adds one to CurrentLevel, so the run
                // after the first win is the first to receive a pack.
                if (m_TreasuresEventItem.CurrentLevel > 0)
                {
                    TreasuresEventPart treasuresEventPart = m_TreasuresEventItem.GetActivePart();

                    if (treasuresEventPart)
                    {
                        BaseProductsPack treasuresReward = treasuresEventPart.GetReward();
                 
                        if (treasuresReward)
                        {
                            treasuresReward.Use();
                        }
                    }
                }
            }
        }

        public override void SendRewardsBeforeConvert(List<Match3Level.LevelReward> rewards)
        {
            var activePart = m_TreasuresEventItem.GetActivePart();
            
            if (activePart != null)
            {
                base.SendRewardsBeforeConvert(rewards);

                // Incremented before conversion, so a win raises the tier that GetReward reads for
                // the next level.
                m_TreasuresEventItem.CurrentLevel++;
            }
        }

        public override void TryExitFromLevel(Action doTryAgain, Action doExit)
        {
            var activePart = m_TreasuresEventItem.GetActivePart();
            
            // With no active part, the first callback runs directly, matching the base, which
            // treats that argument as success.
            if (activePart == null)
            {
                if (doTryAgain != null) doTryAgain();
            }
            else
            {
                var window = MonoSingleton<UIMainController>.Instance.GetWindow<UIPopupWindow>(POPUP_TREASURES_QUIT);

                window.OpenPopup(x =>
                {
                    // Any other callback type invokes neither callback, and CurrentLevel is kept.
                    if (x.CallbackType == PopupCallbackType.Accepted)
                    {
                        if (doExit != null)
                        {
                            // Progress resets only when there is an exit callback to run.
                            m_TreasuresEventItem.CurrentLevel = 0;
                            doExit();
                        }
                    }
                }, false);
            }
        }
    }
}
