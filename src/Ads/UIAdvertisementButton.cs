/*
 * Three buttons each start an AdvertisementManager ad for their own placement string, stay visible
 * only while that ad is ready, and grant a reward when the manager raises OnVideoCompleted. Each
 * subscribes in OnEnable and unsubscribes in OnDisable, so only enabled buttons receive
 * completions. On completion each handler first re-checks visibility, then grants its reward: a
 * try-again window action, a second grant of level-complete coins, or a booster purchase in the
 * task window. None of the three handlers compares the event's placement with its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Match3Engine;

namespace Ads
{
    public class UIAdvertisementButton : MonoBehaviour
    {
        public string placement;
        public Button button;

        /// <summary>
        /// Any completed video on any placement triggers this, since the placement argument is not
        /// checked.
        /// </summary>
        private void OnCompleteVideo(AdvertisementProvider provider, string placement)
        {
            // A completed video can leave the placement with no ad ready, so visibility is
            // re-checked first and the button hides itself.
            ActivateButton();
            // Only inside a level is the try-again window told about the reward.
            if (FieldAssistant.main)
            {
                UITryLevelAgainWindow window = MonoSingleton<UIMainController>.Instance.GetWindow<UITryLevelAgainWindow>("TryLevelAgain");
                if (window)
                    window.ButtonAdvertisementAction();
            }
        }

        private void ActivateButton()
        {
            // The button shows only while an ad is ready for this placement.
            button.gameObject.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReady(placement));
        }

        public void OnShowButtonClick()
        {
            // Show only starts the ad; any reward arrives later through OnVideoCompleted.
            MonoSingleton<AdvertisementManager>.Instance.Show(placement);
        }

        private void OnEnable()
        {
            // Visibility is set before subscribing, so a freshly enabled button reflects readiness
            // even if no video completes.
            ActivateButton();

            MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted += OnCompleteVideo;
        }

        private void OnDisable()
        {
            // HasInstance avoids creating the manager during shutdown just to unsubscribe.
            if (MonoSingleton<AdvertisementManager>.HasInstance)
            {
                MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted -= OnCompleteVideo;
            }
        }
    }

    public class UIAfterLevelAdvertisementButton : MonoBehaviour
    {
        public string placement;
        public Button button;
        public UILevelCompleteWindow completeWindow; 
        /// <summary>
        /// Limits the coin grant to one per enable, since the handler reacts to any placement's
        /// completion.
        /// </summary>
        private bool rewarded;

        private void OnCompleteVideo(AdvertisementProvider provider, string placement)
        {
            if (rewarded)
                return;
            // The flag is set before the grant, so further completion events return at the check
            // above.
            rewarded = true;
            ActivateButton();
            // Grants the shown coin amount once more, then shows the reward as doubled.
            MonoSingleton<GameController>.Instance.AddCoins(completeWindow.GetCoinsAmount(), true, false);
            completeWindow.UpdateCoinReward(2);
        }

        private void ActivateButton()
        {
            // After the reward the button stays hidden even while another ad is ready.
            button.gameObject.SetActive(!rewarded && MonoSingleton<AdvertisementManager>.Instance.IsReady(placement));
        }

        public void OnShowButtonClick()
        {
            MonoSingleton<AdvertisementManager>.Instance.Show(placement);
        }

        private void OnEnable()
        {
            // Reset on every enable, so reopening the level-complete window allows one new reward.
            rewarded = false;
            ActivateButton();
            MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted += OnCompleteVideo;
        }

        private void OnDisable()
        {
            if (MonoSingleton<AdvertisementManager>.HasInstance)
            {
                MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted -= OnCompleteVideo;
            }
        }
    }

    public class UIBeforeLevelAdvertisementButton : MonoBehaviour
    {
        public string placement;
        public Button button;
        public UIMatch3TaskWindow taskWindow;

        private void OnCompleteVideo(AdvertisementProvider provider, string placement)
        {
            // Unlike the after-level button, there is no flag here, so each completion event buys
            // a booster again.
            ActivateButton();
            // Boosters are refreshed before BuyBoostA so the purchase sees current state.
            taskWindow.UpdateBoosters();
            taskWindow.BuyBoostA();
        }

        private void ActivateButton()
        {
            button.gameObject.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReady(placement));
        }

        public void OnShowButtonClick()
        {
            MonoSingleton<AdvertisementManager>.Instance.Show(placement);
        }

        private void OnEnable()
        {
            ActivateButton();

            MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted += OnCompleteVideo;
        }

        private void OnDisable()
        {
            if (MonoSingleton<AdvertisementManager>.HasInstance)
            {
                MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted -= OnCompleteVideo;
            }
        }
    }
}
