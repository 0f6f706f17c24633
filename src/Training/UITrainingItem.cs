/*
 * Shows one TrainingItem: its icon, localized name and description, level progress, price, and the
 * panel that matches its state. UpdateProgress picks the progress panel while levels remain, the
 * ready panel once all are reached, and the finished panel after the cutscene is Finished. Button
 * handlers forward to the TrainingItem. Play and buy refresh the view afterwards, and the cutscene
 * buttons leave the refresh to the container.
 */
using Products;
using Shop;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Training
{
    /// <summary>
    /// Element with visual represantation of training item
    /// </summary>
    public class UITrainingItem : UIObject<TrainingItem>
    {
        public UITrainingItemContainer parentContainer;
        
        [Header("Icon")]
        public RectTransform iconRoot;
        private Transform currentIcon;

        [Header("ProgressBar")]
        public Image progressBarFiller;
        public Sprite progressBarDefaultFiller;
        public Sprite progressBarCompletedFiller;
        public UIProgressBar progressBar;
        public GameObject rewardButton;
        public RectTransform rewardTooltipPosition;

        public TMP_Text key;
        public TMP_Text description;
        public TMP_Text currentProgress;

        public GameObject progressButtonPanel;
        public GameObject readyButtonPanel;
        public GameObject finishedPanel;

        public Button play;
        public UIPrice price; 

        protected override void OnOriginSet()
        {
            if (Origin.iconPrefab)
            {
                // The icon is cloned from the item's prefab as the last child of iconRoot, and
                // currentIcon keeps the reference.
                currentIcon = this.InstantiateClone(Origin.iconPrefab, iconRoot, Sibling.SetAsLastSibling);
            }

            UpdateProgress();
        }

        public void UpdateProgress()
        {
            // Texts come from the Training table under <key>.Key and <key>.Description.
            key.text         = Language.Get(Origin.key + ".Key", "Training");
            description.text = Language.Get(Origin.key + ".Description", "Training");

            var upgrade = Origin.upgrade;
            progressBar.SetData(upgrade.upgrade.progress, upgrade.upgrade.currentProgress, upgrade.upgrade.currentProgress);

            // Shows the level count, for example "2 / 5".
            currentProgress.text = $"{upgrade.upgrade.currentProgress} / {upgrade.upgrade.progress}";

            // False once currentProgress reaches progress. At 5 / 5 the ready panel shows in place
            // of the progress panel.
            var canUpgrade = upgrade.upgrade.currentProgress < upgrade.upgrade.progress;
            // This local is true while the cutscene is not Finished. While it is true the progress
            // bar and buttons are shown, and after that only finishedPanel is shown.
            var finished   = Origin.cutsceneState != CutsceneState.Finished;

            progressBarFiller.sprite = finished ? progressBarDefaultFiller : progressBarCompletedFiller;

            progressBar.gameObject.SetActive(finished);

            progressButtonPanel.SetActive(canUpgrade && finished);
            readyButtonPanel.SetActive(!canUpgrade && finished);
            // GetCurrentPrice gives null once every priced level has been bought.
            price.Refresh(Origin.GetCurrentPrice());

            finishedPanel.SetActive(!finished);
            
            rewardButton.SetActive(Origin.rewards != null);
        }

        public void OnPlayButtonAction()
        {
            Origin.PlayAction();
            UpdateProgress();
        }

        public void OnBuyButtonAction()
        {
            Origin.BuyAction();
            UpdateProgress();
        }

        public void OnPlayCutsceneButtonAction()
        {
            Origin.PlayCutSceneAction();
        }

        public void OnForcePlayCutsceneButtonAction()
        {
            Origin.PlayForceCutSceneAction();
        }

        public void OnButtonShowRewardClick()
        {
            Origin.OnButtonShowReward(this);
        }
    }
}
