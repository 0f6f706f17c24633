/*
 * Offers a rewarded video that grants extra moves once the player runs out of moves. While this
 * component is enabled, it listens for the ad manager's video-completed event. ActivateButton
 * shows either the ad button or the regular play button, depending on the level's free-moves flag
 * and on whether a video is ready. A completed video adds moves, resumes the match when the count
 * is positive, refreshes the booster buttons and closes the parent window.
 */
using UnityEngine;

namespace Ads
{
    public class UIOutOfMovesAdvertisementButton : MonoBehaviour
    {
        public string placement;

        public int additionalMoves = 2;

        public Transform adsButton;

        public Transform originPlayButtom;

        public UIOutOfMovesWindow parentWindow;

        /// <summary>
        /// Runs for every completed video, because the placement parameter hides the field and is
        /// never compared with it.
        /// </summary>
        private void OnCompleteVideo(AdvertisementProvider provider, string placement)
        {
            ActivateButton();

            if (Match3Engine.SessionAssistant.main == null) return;

            Match3Engine.SessionAssistant.MovesCount += additionalMoves;
            
            // The session resumes only when the sum is above zero; for example, a count of 0 plus
            // the default 2 gives 2, so play continues.
            if (Match3Engine.SessionAssistant.MovesCount > 0)
            {
                Match3Engine.SessionAssistant.main.ContinueSession();
            }

            MonoSingleton<HUDController>.Instance.hammerButton.Refresh();
            MonoSingleton<HUDController>.Instance.crossRocketButton.Refresh();
            MonoSingleton<HUDController>.Instance.gloveButton.Refresh();

            HUDController.HideAlice(false);
            parentWindow.ClosePopupAccepted();
        }

        public void ActivateButton()
        {
            if (Match3Engine.FieldAssistant.main.fieldData.freeAdditionalMoves)
            {
                adsButton.gameObject.SetActive(false);
                originPlayButtom.gameObject.SetActive(false);
            }
            else
            {
                // Outside the free-moves case only one of the two buttons is shown: the ad button
                // while a video is ready, the plain play button otherwise.
                adsButton.gameObject.SetActive(MonoSingleton<AdvertisementManager>.Instance.IsReady(placement));
                originPlayButtom.gameObject.SetActive(!MonoSingleton<AdvertisementManager>.Instance.IsReady(placement));
            }
        }

        public void OnShowButtonClick()
        {
            MonoSingleton<AdvertisementManager>.Instance.Show(placement);
        }

        private void OnEnable()
        {
            MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted += OnCompleteVideo;
        }

        private void OnDisable()
        {
            // Unsubscribes only when a manager instance still exists, so disabling does not need
            // one.
            if (MonoSingleton<AdvertisementManager>.HasInstance)
            {
                MonoSingleton<AdvertisementManager>.Instance.OnVideoCompleted -= OnCompleteVideo;
            }
        }
    }
}
