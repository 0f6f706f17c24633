/*
 * Shows one daily task row: a progress bar and count, a description, and one of three states. The
 * states are active with a play button, done with a claim button, and rewarded. For a task that is
 * not yet rewarded, each SetDataRuntime call rebuilds the reward icons from the task's reward
 * pack. Perform hands the play action to the task's ZooPartyActionPart, passing along the window
 * to close.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace ZooParty 
{
    public class TaskView : MonoBehaviour
    {
        [SerializeField] private TMP_Text _taskDescription;
        [SerializeField] private TMP_Text _taskDescriptionRewarded;
        [SerializeField] private TMP_Text _progress;
        [SerializeField] private UIProgress _progressBar;
        [SerializeField] private RectTransform _uiRewardRoot;
        [SerializeField] private GameObject _buttonPlay;
        [SerializeField] private GameObject _buttonClaim;
        [SerializeField] private GameObject _viewTaskActive;
        [SerializeField] private GameObject _viewTaskRewarded;

        [System.NonSerialized] public DailyTasks.DailyTaskSubEventItem currentDailyTask;
        protected List<UIBaseProduct> uiRewards = new List<UIBaseProduct>();

        public void SetDataRuntime(DailyTasks.DailyTaskSubEventItem dailyTask)
        {
            currentDailyTask = dailyTask;

            // The last argument is true only when Progress differs from PrevProgress. Copying
            // Progress into PrevProgress right after means a second call with no new progress
            // passes false.
            _progressBar.SetData(dailyTask.MaxProgress, dailyTask.Progress, dailyTask.PrevProgress, dailyTask.Progress != dailyTask.PrevProgress);
            dailyTask.PrevProgress = dailyTask.Progress;
            // Shown as Progress/MaxProgress, for example 3/5.
            _progress.text = string.Format("{0}/{1}", dailyTask.Progress, dailyTask.MaxProgress);

            if (dailyTask.isRewardReceived)
            {
                // The rewarded view leaves the reward icons and the active description as they
                // were.
                SetViewRewarded();
            }
            else
            {
                if (dailyTask.IsDone())
                {
                    SetViewDone();
                }
                else
                {
                    SetViewActive();
                }

                // The localized description is used as a format string, with MaxProgress as
                // argument {0}.
                _taskDescription.text = string.Format(dailyTask.Localization.Description, dailyTask.MaxProgress);
                {
                    // Child objects under the reward root are destroyed first, so repeated calls
                    // don't stack icons.
                    foreach (Transform child in _uiRewardRoot.transform)
                    {
                        Destroy(child.gameObject);
                    }

                    Products.ProductsPack reward = dailyTask.GetReward();
                    for (int i = 0; i < reward.Products.Count; ++i)
                    {
                        var product = reward.Products[i];
                        // Each product's own UI prefab is cloned under the reward root as the last
                        // sibling and linked back to its product through Origin.
                        var ui = InstantiateExtension.InstantiateClone<UIBaseProduct>(this, product.Source.GetUI(), _uiRewardRoot, Sibling.SetAsLastSibling, true, false);
                        ui.Origin = product;

                        uiRewards.Add(ui);
                    }
                }
            }
        }

        public void Perform(UIPopupWindow windowToClose)
        {
            currentDailyTask.GetPart<ZooPartyActionPart>().Perform(windowToClose);
        }

        public void SetViewActive()
        {
            _viewTaskActive.SetActive(true);
            _viewTaskRewarded.SetActive(false);
            _buttonPlay.SetActive(true);
            _buttonClaim.SetActive(false);
        }

        public void SetViewDone()
        {
            _viewTaskActive.SetActive(true);
            _viewTaskRewarded.SetActive(false);
            _buttonPlay.SetActive(false);
            _buttonClaim.SetActive(true);
        }

        public void SetViewRewarded()
        {
            _viewTaskActive.SetActive(false);
            _viewTaskRewarded.SetActive(true);
            _taskDescriptionRewarded.text = string.Format(currentDailyTask.Localization.Description, currentDailyTask.MaxProgress);
        }
    }
}
