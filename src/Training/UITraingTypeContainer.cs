/*
 * Keeps one pooled tab view per AnimalType value. UpdateContainer creates a TrainingType for every
 * enum value and locks the tabs that have no training items. OnChoise highlights the chosen tab,
 * sets the other unlocked tabs back to the default look, and makes itemContainer show only that
 * type's trainings.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    /// <summary>
    /// Create objects for show trainings
    /// </summary>
    public class UITraingTypeContainer : UIContainerWithPool<UITrainingType, TrainingType, AnimalType>
    {
        public UITrainingItemContainer itemContainer;

        /// <summary>
        /// Each view is keyed by its animal type, and OnChoise compares these keys with the chosen
        /// type.
        /// </summary>
        protected override AnimalType GetKey(TrainingType origin)
        {
            return origin.animalType;
        }

        public void OnChoise(AnimalType animalType, UITrainingType trainingType)
        {
            trainingType.SelectedState = true;
            foreach (var unused in GetAllItems())
            {
                if (unused.Key != animalType)
                {
                    // Locked tabs get DefaultState false, which keeps lockedState true and leaves
                    // their sprite alone. All others get the default sprite and become clickable
                    // again.
                    unused.Value.DefaultState = unused.Value.LockedState ? false : true;
                }
            }

            itemContainer.UpdateContainer(animalType);
        }

        public override void UpdateContainer()
        {
            var types = Enum.GetValues(typeof(AnimalType));
            foreach (AnimalType unused in types)
            {
                var itemType = new TrainingType {animalType = unused};
                if (!Contains(itemType))
                {
                    Add(itemType);
                }

                var unityItemType = GetByOrigin(itemType);
                unityItemType.parentContainer = this;
                // This only ever sets LockedState to true. A tab already locked is not unlocked
                // here.
                if (TrainingController.Instance.trainingItems.Find(x => x.animalType == unused) == null)
                {
                    unityItemType.LockedState = true;
                }
            }

            base.UpdateContainer();
        }
    }
}
