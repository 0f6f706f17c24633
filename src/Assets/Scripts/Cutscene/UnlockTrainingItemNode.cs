/*
 * Unlocks the training item keyed by trainingItemKey through the training controller and finishes
 * at once; forcing the node unlocks it too, so either path unlocks the item.
 */
using System;

namespace Assets.Scripts.Cutscene
{
    [Serializable]
    [NodeGroup("Training")]
    public class UnlockTrainingItemNode : ActionNode
    {
        public string trainingItemKey;

        public override void Start()
        {
            base.Start();
            UnlockTrainingItem();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            UnlockTrainingItem();
        }

        public void UnlockTrainingItem()
        {
            var trainingController = MonoSingleton<Training.TrainingController>.Instance;
            trainingController.UnlockTrainingItem(trainingItemKey);
        }
    }
}
