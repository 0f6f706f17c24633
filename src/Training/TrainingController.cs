/*
 * Singleton holding the training items loaded from the TrainingSettings asset. Each item's
 * currentStatus starts from its configured status, and TrainingData.Apply later overwrites status,
 * progress and cutscene state from saved data. isAvailable comes from that saved data and gates
 * every availability query except IsAllTrainingFinished. Statuses change by key through
 * UnlockTrainingItem, or by re-evaluating each item's conditions in CheckItemsConditions.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Match3Engine;

namespace Training
{
    public class TrainingController : MonoSingleton<TrainingController>
    {
        public bool isAvailable;
        public bool isOn;
        public bool isTrainingFUEWatched = false;

        public TrainingSettings settings;
        public List<TrainingItem> trainingItems = new List<TrainingItem>();

        public TrainingItem currentTrainingItem;

        protected override void Init()
        {
            base.Init();
            InitSettings();
            InitItems();
        }

        private void InitSettings()
        {
            settings = MonoSingleton<AssetBundlesLoader>.Instance.GetTrainingSettings(null, "TrainingSettings");
            isOn = settings.isOn;
        }

        private void InitItems()
        {
            for (int i = 0; i < settings.trainings.Count; i++)
            {
                var item = settings.trainings[i];
                // Skips an item already in the list, so a repeated entry in settings is added only
                // once.
                if (!trainingItems.Contains(item))
                {
                    // currentStatus holds the runtime status, starting from the configured one.
                    item.currentStatus = item.status;
                    trainingItems.Add(item);
                }
            }
        }

        public List<TrainingItem> GetTrainingItems(AnimalType animalType)
        {
            return trainingItems.FindAll(x => x.animalType == animalType);
        }

        public void TryIncreaseCurrentTrainingItemProgress()
        {
            var match3Type = LevelLoadController.Match3Type;
            var levelKey = LevelLoadController.LevelKey;

            // Unity bool check: with no selected item, the call does nothing.
            if (currentTrainingItem)
            {
                currentTrainingItem.upgrade.upgrade.TryIncreaseProgressByLevelComplete(match3Type, levelKey);
            }
        }

        private void SetTrainingItemStatus(string key, Shop.Status status)
        {
            // An unknown key leaves every item unchanged.
            var item = trainingItems.Find(x => x.key == key);

            if (item)
            {
                item.currentStatus = status;
            }
        }

        public void UnlockTrainingItem(string key)
        {
            SetTrainingItemStatus(key, Shop.Status.unlocked);
        }

        public void CheckItemsConditions()
        {
            for (int i = 0; i < trainingItems.Count; i++)
            {
                var item = trainingItems[i];
                // Each condition overwrites the status, so the last condition decides. Conditions
                // [true, false] leave the item locked, and an item with no conditions keeps its
                // status.
                for (int j = 0; j < item.conditions.Count; j++)
                {
                    var condition = item.conditions[j];

                    condition.Update();

                    bool state = condition.GetState();

                    if (state)
                    {
                        item.currentStatus = Shop.Status.unlocked;
                    }
                    else
                    {
                        item.currentStatus = Shop.Status.locked;
                    }
                }
            }
        }

        public bool IsTrainingAvailable(string animalType)
        {
            AnimalType type;
            try
            {
                // Case-insensitive parse; a name that does not parse, or null, makes the method
                // return false instead of throwing.
                type = (AnimalType)System.Enum.Parse(typeof(AnimalType), animalType, true);
            }
            catch
            {
                return false;
            }

            return IsTrainingAvailable(type);
        }

        public bool IsTrainingAvailable(AnimalType animalType)
        {
            // Both the global flag and the item's own Available() must hold.
            return isAvailable && trainingItems.Any(t => t.animalType == animalType && t.Available());
        }

        /// <summary>
        /// Returns true if any training is available for opening
        /// </summary>
        public bool IsAnyTrainingAvailable()
        {
            return isAvailable && trainingItems.Any(t => t.Available());
        }
        /// <summary>
        /// Returns true if all trainings are finished
        /// </summary>
        public bool IsAllTrainingFinished()
        {
            // Ignores isAvailable, and TrueForAll returns true for an empty list.
            return trainingItems.TrueForAll(t => t.Finished());
        }
    }
}
