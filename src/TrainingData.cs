/*
 * Save record for training state. Update snapshots the controller's two flags and the key, status,
 * upgrade progress and cutscene state of every item that is not locked. Apply writes them back
 * onto the controller's items by key, so those items must already be loaded. Saved entries whose
 * key matches no item are skipped. Locked items are not saved, so after a load they keep the
 * status InitItems gave them.
 */
using Match3Engine;
using System;
using System.Collections.Generic;
using Training;

[Serializable]
public class TrainingData : BaseData
{
    [Serializable]
    public struct STraining
    {
        public string key;
        public Shop.Status status;
        public int progress;
        public CutsceneState cutsceneState;
    }
    
    public bool isAvailable;
    public bool isTrainingFUEWatched;
    public List<STraining> trainings = new List<STraining>();

    public override void Apply()
    {
        MonoSingleton<TrainingController>.Instance.isAvailable = isAvailable;
        MonoSingleton<TrainingController>.Instance.isTrainingFUEWatched = isTrainingFUEWatched;

        for (int i = 0; i < trainings.Count; i++)
        {
            var training = trainings[i];
            // Matched by key, since saved entries hold only keys and values.
            var item = MonoSingleton<TrainingController>.Instance.trainingItems.Find(x => x.key == training.key);

            if (item != null)
            {
                item.upgrade.upgrade.currentProgress = training.progress;
                item.currentStatus = training.status;
                item.cutsceneState = training.cutsceneState;
            }
        }
    }

    public override void Update()
    {
        isAvailable = MonoSingleton<TrainingController>.Instance.isAvailable;
        isTrainingFUEWatched = MonoSingleton<TrainingController>.Instance.isTrainingFUEWatched;

        var items = MonoSingleton<TrainingController>.Instance.trainingItems;
        // Rebuilt from scratch on each call, so items that became locked drop out of the save.
        trainings.Clear();
        for (int i = 0; i < items.Count; i++)
        {
            var training = items[i];

            if (training.currentStatus == Shop.Status.locked)
            {
                continue;
            }

            var sTraining = new STraining
            {
                key = training.key,
                progress = training.upgrade.upgrade.currentProgress,
                status = training.currentStatus,
                cutsceneState = training.cutsceneState
            };
            trainings.Add(sTraining);
        }
    }
}
