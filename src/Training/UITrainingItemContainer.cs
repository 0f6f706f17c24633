/*
 * Keeps pooled TrainingItem views keyed by each item's key. It can fill from all of the
 * controller's items or from one animal type's items, after removing views of other types. Views
 * are created only for items that are not locked. Each view is then linked to this container and
 * refreshed, and finished items are moved to the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using Shop;

namespace Training
{
    /// <summary>
    /// Create objects for show trainings
    /// </summary>
    public class UITrainingItemContainer : UIContainerWithPool<UITrainingItem, TrainingItem, string>
    {
        protected override string GetKey(TrainingItem origin)
        {
            return origin.key;
        }

        public override void UpdateContainer()
        {
            var items = TrainingController.Instance.trainingItems;
            UpdateContainer(items);

            base.UpdateContainer();
        }

        public void UpdateContainer(AnimalType animalType)
        {
            // The controller may return null for a type, which the check below handles.
            var items = TrainingController.Instance.GetTrainingItems(animalType);
            // Views of other animal types go first, so an empty list leaves no views.
            foreach (var view in new List<UITrainingItem>(GetAllItems().Values))
            {
                if (view.Origin.animalType != animalType)
                {
                    Remove(view);
                }
            }

            // A null or empty list adds nothing.
            if (items != null && items.Count != 0)
            {
                UpdateContainer(items);
            }
        }

        public void UpdateContainer(List<TrainingItem> items)
        {
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                // Locked items get no view, and Contains keeps a second call from adding a
                // duplicate.
                if (item.currentStatus != Status.locked && !Contains(item))
                {
                    Add(item);
                }
            }

            for (var i = 0; i < items.Count; i++)
            {
                var item           = items[i];
                var unityTrainItem = GetByOrigin(item);
                // Items without a view, such as locked ones, give a null result and are skipped.
                if (unityTrainItem)
                {
                    // Moving each finished view to the last sibling places all finished trainings
                    // after the unfinished ones, in list order.
                    if (item.cutsceneState == CutsceneState.Finished)
                    {
                        unityTrainItem.transform.SetAsLastSibling();
                    }
                    unityTrainItem.parentContainer = this;
                    unityTrainItem.UpdateProgress();
                }
            }

        }
    }
}
