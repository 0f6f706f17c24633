/*
 * Match-3 tournament logic that counts destroyed chips whose id is in a configured list. Each
 * count spawns a cloned fly object at the chip, which floats upward on the HUD and is destroyed
 * when its flight ends. When level rewards are sent, the count is added to the tournament's
 * scores. On exit, a point popup shows the count; accepting with a retry callback resets it and
 * retries. StartLevel also zeroes the count.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Match3Engine;
using Match3Engine.Core.EventSystem;
using Match3Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tournaments.Match3
{
    [NodeGroup("Tournament")]
    public class TournamentMatchCollectEventChipLogic : InGameEvents.CoreTaskLogicEventPart, IJellyEventHandler, ITryAgainHandler
    {
        /// <summary>
        /// World units the fly object rises above the chip.
        /// </summary>
        public float flyOffset = 20;

        protected TournamentEventItem eventItem;

        protected int collected;

        [SerializeField]
        protected string pointPopup;

        /// <summary>
        /// Pairs a chip id with the fly object template spawned for it.
        /// </summary>
        [Serializable]
        protected struct CollectItemInfo
        {
            public int id;
            public AssetBundleFlyAnimationWithTextObject flyObject;
        }

        [NonSerialized]
        private int _itemsCount;

        [SerializeField]
        private List<CollectItemInfo> m_CollectItems;

        public override void OnInit()
        {
            // Direct cast, so the owning event item must be a TournamentEventItem.
            eventItem = (TournamentEventItem)EventItem;
        }

        public override void StartLevel()
        {
            base.StartLevel();
            collected = 0;
        }

        public override void SendRewardsAfterConvert(List<LevelReward> rewards)
        {
            base.SendRewardsAfterConvert(rewards);

            // Runs after the base rewards step and credits the level's count once, under the
            // source label main_level.
            eventItem.AddScores(collected, "main_level");
        }

        public bool CanShow()
        {
            // The exit popup is offered only when at least one chip was counted.
            return collected > 0;
        }

        public void Exit(Action tryAgain, Action exit)
        {
            UITournamentPointPoup popup = UIMainController.Instance.GetWindow<UITournamentPointPoup>(pointPopup);
            popup.ScoreText.text = collected.ToString();
            popup.Init(eventItem);
            // Only an Accepted result with a non-null retry callback resets the count and retries.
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

        /// <summary>
        /// Collect event chips report their chipEventId; every other chip reports its plain id.
        /// </summary>
        protected int GetChipID(Chip chip)
        {
            int id = 1;
            var collect = chip as CollectEventChip;
            if (collect != null)
            {
                id = collect.chipEventId;
            }
            else
            {
                id = chip.id;
            }
            return id;
        }

        public void OnChipDestroy(Slot targetSlot)
        {
            // Destructions after the session logic has finished are not counted.
            if (SessionAssistant.logic.IsFinished)
            {
                return;
            }

            Chip chip = targetSlot.GetChip();
            if (chip == null)
            {
                return;
            }
            int id = GetChipID(chip);
            // Every matching entry triggers a collect, so an id listed twice counts each chip
            // twice and spawns two fly objects.
            for (int i = 0; i < m_CollectItems.Count; ++i)
            {
                if (id == m_CollectItems[i].id)
                {
                    OnCollectChip(chip, m_CollectItems[i]);
                }
            }
        }

        protected void OnCollectChip(Chip chip, CollectItemInfo info)
        {
            collected++;

            FlyAnimationWithTextObject flyObj = InstantiateExtension.InstantiateClone(this, info.flyObject.GetSource());
            // Reparented under the HUD's special items root, then placed at the chip's world
            // position. localScale is reset afterwards, so it is relative to that root.
            flyObj.transform.SetParent(MonoSingleton<HUDController>.Instance.SpecialItemsRoot);
            flyObj.transform.position = chip.transform.position;
            flyObj.transform.localScale = Vector2.one;

            // The target is flyOffset units straight up. The object is destroyed after the
            // duration FlyTo returns, which is 0 for the base fly object.
            float duration = flyObj.FlyTo(flyObj.transform.position + Vector3.up * flyOffset, Vector3.one);
            Destroy(flyObj.gameObject, duration);
        }
    }
}
