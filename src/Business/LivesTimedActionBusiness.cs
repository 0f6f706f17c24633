/*
 * Timed business that grants one heart per use. If hearts are below the limit, it adds one and
 * restarts the timer. Otherwise it opens the lives-full popup and leaves the timer as it is. Cloud
 * taps run the same Action.
 */
#pragma warning disable 2649, 0649, 0108
using static App;
using UnityEngine;

namespace Business
{
    [CreateAssetMenu(menuName = "Business/DailyCurrencyBusiness")]
    public class LivesTimedActionBusiness : TimedActionBusiness
    {
        public override void Action()
        {
            if (!GameController.Instance.IsHeartsLimitReached())
            {
                AddLife();
            }
            else
            {
                UILivesFullPopup popup = MonoSingleton<UIMainController>.Instance.GetWindow<UILivesFullPopup>("LivesFullPopup");
                // The popup callback is empty, so closing it has no further effect here.
                popup.OpenPopup((args) =>
                {

                }, false);
            }

            base.Action();
        }

        public void AddLife()
        {
            GameController.Instance.AddHearts(1);
            // Resetting StartTime starts the next wait from now, so Ready stays false for a full
            // GetTime().
            StartTime = DateTimeUtils.GetCurrentTime();
            activeCloud = false;
        }

        public override bool Ready()
        {
            return base.Ready();
        }

        public override void CloudAction()
        {
            Action();
        }
    }
}
