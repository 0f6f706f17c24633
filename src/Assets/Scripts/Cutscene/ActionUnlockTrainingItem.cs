/*
 * Unlocks a training item by key through the training controller. Start unlocks and finishes at
 * once, and ForceFinish unlocks after calling its base. Update is empty, so the action does no
 * per-frame work.
 */
using Training;

namespace Assets.Scripts.Cutscene
{
    public class ActionUnlockTrainingItem : ActionBase
    {
        public string TrainingItemKey;

        public override void Start()
        {
            base.Start();
            UnlockTrainingItem();
            Finish();
        }

        public override void Update()
        {
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            UnlockTrainingItem();
        }

        public void UnlockTrainingItem()
        {
            MonoSingleton<TrainingController>.Instance.UnlockTrainingItem(TrainingItemKey);
        }
    }
}
