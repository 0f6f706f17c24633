/*
 * Match-3 tournament logic that scores rainbow events. Each rainbow adds one point, or two when
 * the mixed overload reports a mix, and spawns a "+N" fly object rising from the slot. Resetting,
 * the end-of-level credit to the tournament and the retry popup follow the same flow as the
 * chip-collecting logic.
 */
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using DG.Tweening;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using UnityEngine;
using TMPro;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class TournamentMatchRainbowsLogic : InGameEvents.CoreTaskLogicEventPart, IRainbowHandler, ITryAgainHandler
    {
        public float flyOffset = 20;

        protected TournamentEventItem eventItem;

        protected int collected;

        [SerializeField]
        protected string pointPopup;

        /// <summary>
        /// Single fly template used for every rainbow score.
        /// </summary>
        [SerializeField]
        protected AssetBundleFlyAnimationWithTextObject flyTemplate;

        public override void OnInit()
        {
            eventItem = (TournamentEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();
            collected = 0;
        }

        public override void SendRewardsAfterConvert(List<Match3Level.LevelReward> rewards)
        {
            base.SendRewardsAfterConvert(rewards);

            // Credits the whole level's rainbow points once, labelled main_level.
            eventItem.AddScores(collected, "main_level");
        }

        public bool CanShow()
        {
            // No popup on exit unless some rainbow scored.
            return collected > 0;
        }

        public void Exit(System.Action tryAgain, System.Action exit)
        {
            UITournamentPointPoup popup = UIMainController.Instance.GetWindow<UITournamentPointPoup>(pointPopup);
            popup.ScoreText.text = collected.ToString();
            popup.Init(eventItem);
            // Accepting with a retry callback zeroes the count before retrying, so the next
            // attempt starts from 0.
            popup.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted)
                {
                    if (tryAgain != null)
                    {
                        collected = 0;
                        EventHelper.SafeCall(tryAgain);
                    }
                }
            });
        }

        public void OnRainbow(Slot slot)
        {
            collected++;
            CreateFlyObject(1, slot.transform.position, slot.transform.position + Vector3.up * flyOffset);
        }

        public void OnRainbow(bool isMix, Slot slot)
        {
            // A mix scores 2 and anything else 1; the label shows the same value, e.g. +2.
            int score = (isMix ? 2 : 1);
            collected += score;
            CreateFlyObject(score, slot.transform.position, slot.transform.position + Vector3.up * flyOffset);
        }

        public void OnRainbowActivation(Slot slot, List<Slot> activatedSlots)
        {
        }

        private void CreateFlyObject(int score, Vector3 startPosition, Vector3 endPosition)
        {
            // Position is set before SetParent, whose default keeps the world position, so the
            // object stays at the slot.
            FlyAnimationWithTextObject flyObj = InstantiateExtension.InstantiateClone(ContentAssistant.main, flyTemplate.GetSource());
            flyObj.transform.position = startPosition;
            flyObj.transform.SetParent(MonoSingleton<HUDController>.Instance.SpecialItemsRoot);
            flyObj.transform.localScale = Vector2.one;
            flyObj.Text.text = "+" + score;
            // Destroyed once its flight time elapses.
            float duration = flyObj.FlyTo(endPosition, Vector3.one);
            Destroy(flyObj.gameObject, duration);
        }
    }
}
