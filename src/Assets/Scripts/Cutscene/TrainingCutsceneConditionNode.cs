/*
 * Training condition split over two calls. Update finds the first training item whose key equals
 * trainingItemKey, and GetState compares that item's cutscene state with cutsceneState.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    [NodeGroup("Training")]
    [Serializable]
    public class TrainingCutsceneConditionNode : ConditionNode
    {
        public string trainingItemKey;
        public Training.CutsceneState cutsceneState;

        [NonSerialized]
        public Training.TrainingItem trainingItem;

        public override void Update()
        {
            base.Update();
            
            trainingItem = Training.TrainingController.Instance.trainingItems.Find(x => x.key == trainingItemKey);
        }

        public override bool GetState()
        {
            // Without a prior Update, or with no matching key, trainingItem is null and this
            // returns false.
            return trainingItem != null && trainingItem.cutsceneState == cutsceneState;
        }
    }
}
