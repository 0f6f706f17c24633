/*
 * Places collectable items, as abilities, on Berry chips during a match-3 session and counts those
 * the player clears. StartSession resets the counters and seeds a random number of items on random
 * eligible slots. Newly created chips may then get an item by chance while the total-spawn and
 * on-field caps allow it. Destroying a chip that carries an uncollected item counts it and plays a
 * "+1" fly effect. Count adds the collected items to the base count, and Exit reports them in a
 * point popup.
 */
using System.Collections;
using Match3Engine;
using Match3Engine.Abilities;
using UnityEngine;
using Match3Engine.Core.EventSystem;
using System;
using Match3Engine.Core;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.Events;
using Spine.Unity;

namespace InGameEvents
{
    public class CollectableAdditionalCurrencyTaskLogic : AdditionalCurrencyTaskLogic,
                                                          IChipEventHandler,
                                                          IJellyEventHandler,
                                                          ITryAgainHandler,
                                                          ISessionStartHandler                                                          
    {
        public int minStartItemsCount = 7;
        public int maxStartItemsCount = 7;
        public int maxOnFieldItemsCount = 5;
        [Range(0, 1)]
        public float chance = 0.5f;
        /// <summary>
        /// Caps totalItemsCount, which counts every item spawned this session, including the
        /// starting ones, not only the items collected.
        /// </summary>
        public int maxCollectedItemsCount = 25;
        public string pointPopup = "Point3Popup";
        [SerializeField]
        protected AssetBundleFlyAnimationWithTextObject flyTemplate;
        public float flyOffset = 20f;
        public string additionalItemAbilityName;
        /// <summary>
        /// collected is the session score, currentItemsCount is the number of items still on the
        /// field, and totalItemsCount is the number spawned.
        /// </summary>
        protected int collected;
        private int currentItemsCount;
        private int totalItemsCount;        
        public override int Count
        {
            get
            {
                return count + collected;
            }
        }
      
        /// <summary>
        /// Yields nothing, so this logic adds no extra boosters.
        /// </summary>
        public override IEnumerator SetExtraBoosters()
        {
            yield break;
        }

        private void SpawnAdditionalItem(Slot targetSlot)
        {
            SpawnAdditionalItem(targetSlot.GetChip());
        }
        /// <summary>
        /// Fetches an ability instance by name, initializes it before attaching it, and counts it
        /// against both caps.
        /// </summary>
        private void SpawnAdditionalItem(Chip targetChip)
        {
            var item = ContentAssistant.main.GetItem<AdditionalItemAbility>(additionalItemAbilityName);
            item.Initialize();

            targetChip.AddAbility(item, true);
            ++totalItemsCount;
            ++currentItemsCount;
            
        }
        private bool IsReplaceable(Slot targetSlot)
        {
            return !SessionAssistant.IsSlotLocked(targetSlot) && IsReplaceable(targetSlot.GetChip());
        }

        /// <summary>
        /// A chip is eligible only if it is a Berry that is not matching, not swap-locked and does
        /// not already carry an item, which prevents stacking two items on one chip.
        /// </summary>
        private bool IsReplaceable(Chip c)
        {
            return c != null &&
                !c.matching &&
                !c.LockSwap &&
                c.chipType == "Berry" &&                
                c.GetAbility<AdditionalItemAbility>() == null;
        }
        public void OnChipDestroy(Slot targetSlot)
        {
            if (SessionAssistant.logic.IsFinished) return;
            if (!IsActive()) return;

            var chip = targetSlot.GetChip();
            if (chip == null)
                return;
            var ability = chip.GetAbility<AdditionalItemAbility>();
            // The Collected flag stops the same item from being counted twice if destruction is
            // reported again.
            if (ability != null && !ability.Collected)
            {
                ability.Collected = true;
                OnCollectChip(chip);
            }
        }
        protected void OnCollectChip(Chip chip)
        {

            ++collected;
            // Lowering the on-field count makes room for OnCreated to spawn more items under
            // maxOnFieldItemsCount.
            --currentItemsCount;
            CreateFlyObject(1, chip.transform.position, chip.transform.position + Vector3.up * flyOffset);

        }
        public void Exit(Action tryAgain, Action exit)
        {
            var window = MonoSingleton<UIMainController>.Instance.GetWindow<UITournamentPointPoup>(pointPopup);
            window.ScoreText.text = collected.ToString();
            window.Init(EventItem);

            // The score resets only on accept with a retry callback, so the retried attempt starts
            // from zero.
            window.OpenPopup(x =>
            {
                if (x.CallbackType == PopupCallbackType.Accepted && tryAgain != null)
                {
                    collected = 0;
                    EventHelper.SafeCall(tryAgain);
                }
            });
        }

        public bool CanShow()
        {
            return collected > 0;
        }

        public void OnCreated(Chip chip)
        {
            if (!IsActive())
            {
                return;
            }
            // Both caps must allow a spawn. Once 25 items have been spawned, no more appear even
            // if the field is empty.
            if (totalItemsCount < maxCollectedItemsCount && currentItemsCount < maxOnFieldItemsCount)
            {
                var val = UnityEngine.Random.value;
                if (val <= chance && IsReplaceable(chip))
                    SpawnAdditionalItem(chip);
            }
        }

        public void OnDestroyed(Chip chip)
        {

        }

        private void CreateFlyObject(int score, Vector3 startPosition, Vector3 endPosition)
        {
            var instance = ContentAssistant.main.InstantiateClone(flyTemplate.GetSource());

            instance.transform.position = startPosition;
            instance.transform.SetParent(HUDController.Instance.SpecialItemsRoot);
            instance.transform.localScale = Vector2.one;

            if (instance.Text != null)
                instance.Text.text = string.Format("+{0}", score);

            var delay = instance.FlyTo(endPosition, Vector3.one);

            // The clone is destroyed after the duration returned by FlyTo, once its flight ends.
            Destroy(instance.gameObject, delay);
        }

        public void StartSession()
        {
            if (!IsActive())
            {
                return;
            }
            collected = 0;
            totalItemsCount = 0;
            currentItemsCount = 0;
            // Unity's integer Random.Range excludes the maximum and returns the minimum when both
            // are equal. So 7 and 7 give 7, while 5 and 8 give 5 to 7.
            var startItemsCount = UnityEngine.Random.Range(minStartItemsCount, maxStartItemsCount);
            List<Slot> availableSlots = new List<Slot>();
            FieldAssistant.main.GetSlots(IsReplaceable, ref availableSlots);
            // Each pass removes its candidate, and a slot that is no longer eligible does not use
            // up an attempt. With 7 wanted and 4 eligible slots, the loop stops after placing 4.
            for (int i =0; i < startItemsCount && availableSlots.Count >0 ; i++)
            {
                var randIndex = UnityEngine.Random.Range(0, availableSlots.Count);
                var targetSlot = availableSlots[randIndex];
                availableSlots.RemoveAt(randIndex);
                if (!IsReplaceable(targetSlot))
                    i--;
                else
                    SpawnAdditionalItem(targetSlot);
            }
        }
    }

    
}
