using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class PanelCollectingTask : CollectingTask
    {
        /// <summary>
        /// Counts a chip as soon as its panel slot is found, before any fly animation, so it runs
        /// ahead of Collected while chips are in flight.
        /// </summary>
        private int _collectedWithoutFly;
        /// <summary>
        /// Set once the completion event has fired, so it fires only once even if Collected keeps
        /// rising past Need.
        /// </summary>
        private bool _completeEventInvoke;

        public PanelCollectingTask(int target, int need) : base(target, need)
        {
            _collectedWithoutFly = Collected;
            _completeEventInvoke = false;
        }

        public override bool IsNeedToComplete => true;
        /// <summary>
        /// With Need 3, the third chip makes this true at once, while CompleteProcces stays false
        /// until that chip's flight ends.
        /// </summary>
        public override bool Complete => Need <= _collectedWithoutFly;
        public override bool CompleteProcces => Need <= Collected;
        public override bool Main => true;

        public int CollectedWithoutFly => _collectedWithoutFly;

        protected override IEnumerator DoCollectAction(CollectItemData data)
        {
            Vector3? slotPos = HUDController.GetCollectPanelSlotPos(TargetId);
            if (slotPos != null)
            {
                // Incremented before CheckNextLevel so that check already sees this chip under
                // Complete.
                _collectedWithoutFly++;
                (SessionAssistant.logic as CollectLevelLogic).CheckNextLevel();
                if (!data.simple)
                {
                    FlyAnimation flyChip = ContentAssistant.main.GetItem<FlyAnimation>(data.prefabName, data.bornPos);
                    float flyDuration = flyChip.FlyTo(slotPos.Value, Vector3.one, 1f);
                    AudioAssistant.Shot("MatchFly", 0.1f);
                    yield return new WaitForSeconds(flyDuration);
                    UnityEngine.Object.Destroy(flyChip.gameObject);
                }
                Collected++;
                if (Need <= Collected && !_completeEventInvoke)
                {
                    // The guard above means this always flips false to true.
                    _completeEventInvoke = !_completeEventInvoke;
                    CompleteEventInvoke();
                }
            }
            else
            {
                // Without a slot the chip is counted by neither counter.
                Debug.LogFormat("Panel have not slot for chip {0}", TargetId);
            }
        }
    }
}
