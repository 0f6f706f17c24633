/*
 * Condition on a training item's cutscene state. Update finds the first item in TrainingController
 * whose key matches. GetState is true only when such an item was found and its cutscene state
 * equals cutsceneState.
 */
using System;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Cutscene
{
    public class ActionConditionTrainingCutscene : ActionConditionBase
    {
        public string trainingItemKey;
        public Training.CutsceneState cutsceneState;

        [NonSerialized]
        public Training.TrainingItem trainingItem;

        public override void Update()
        {
            base.Update();

            trainingItem =
                MonoSingleton<Training.TrainingController>.Instance.trainingItems.Find(x =>
                    x.key == trainingItemKey);
        }

        public override bool GetState()
        {
            return trainingItem != null && trainingItem.cutsceneState == cutsceneState;
        }
    }
}
