/*
 * Cutscene action that opens the speed-up popup for its quest and completes at once. ForceFinish
 * opens the popup too, so skipping still shows it, and quests with zero duration get no popup.
 */
using UnityEngine;

namespace Assets.Scripts.Cutscene
{
    class ActionShowSpeedupWindow : ActionBase
    {
        public override void Start()
        {
            base.Start();

            ShowWindow();
            
            Finish();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            ShowWindow();
        }

        private void ShowWindow()
        {
            if (ParentQuest.Duration == 0)
                return;

            var speedUpWindow = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");

            speedUpWindow.OpenPopup(x => { }, ParentQuest);
        }
    }
}
