/*
 * Shows one daily sub-task's progress inside a parent window, comparing the progress before the
 * level with the current value. Init caches the task, subscribes to the parent event's
 * OnSubTaskEnd and builds the task's UI elements. When that task ends, the window unsubscribes and
 * removes itself from its parent.
 */
using System.Collections.Generic;
using DG.Tweening;
using InGameEvents;
using Products;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DailyTasks
{
    public class UIDailySubTasvelraNixPopup : UIEventWindow
    {
        protected DailyTaskSubEventItem eventItem;

        [SerializeField] protected bool showCompleted;
        [SerializeField] protected TMP_Text descriptionText;
        [SerializeField] protected UIProgressBar progressBar;
        [SerializeField] protected RectTransform taskRoot;
        protected List<UIDailyTaskElement> uiTasks = new List<UIDailyTaskElement>();

        public override void Init(CompositeEventItem item)
        {
            base.Init(item);

            eventItem = (DailyTaskSubEventItem) item;
            eventItem.ParentEventItem.OnSubTaskEnd += OnSubTaskEnd;

            List<UIDailyTaskElement> uiDynamicGameObjects = eventItem.GetTasksElements();

            for (int i = 0; i < uiDynamicGameObjects.Count; i++)
            {
                UIDailyTaskElement element = this.InstantiateClone<UIDailyTaskElement>(uiDynamicGameObjects[i], taskRoot, Sibling.SetAsLastSibling, true, false);

                uiTasks.Add(element);
            }
        }

        protected virtual void OnSubTaskEnd(DailyTaskSubEventItem subTask)
        {
            // When some other task ends, this window stays in place.
            if (eventItem == subTask)
            {
                ParentWindow.OnWindowOpen -= OpenWindow;
                ParentWindow.OnWindowClosed -= CloseWindow;
                eventItem.ParentEventItem.OnSubTaskEnd -= OnSubTaskEnd;
                ParentWindow.RemoveChildWindow(this);
            }
        }

        public override void OpenWindow()
        {
            // A task that was already complete when the level began is not shown again unless
            // showCompleted is set.
            if (eventItem.ProgressBeforeLevel == eventItem.MaxProgress && !showCompleted)
            {
                return;
            }

            base.OpenWindow();

            if (progressBar)
            {
                // Passes MaxProgress, the current Progress and the ProgressBeforeLevel snapshot
                // that the task logic took at level start.
                progressBar.SetData(eventItem.MaxProgress, eventItem.Progress, eventItem.ProgressBeforeLevel, true);
            }

            if (descriptionText)
            {
                descriptionText.text = eventItem.Localization.Description;
            }
        }
    }
}
