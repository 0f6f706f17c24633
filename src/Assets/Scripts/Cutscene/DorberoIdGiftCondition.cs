/*
 * Refreshes its state from a saved progress flag on each Update, and the base GetState then
 * reports the last result.
 */
using System;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("DorberoId")]
    public class DorberoIdGiftCondition : ConditionNode
    {
        public bool isGifReceived;

        public override void Update()
        {
            // Passes when the stored flag equals isGifReceived.
            _state = StorageController.Instance.Progress.GiveWIDGift == isGifReceived;
        }
    }
}
