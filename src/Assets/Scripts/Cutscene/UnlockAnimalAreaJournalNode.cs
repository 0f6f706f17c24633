/*
 * Unlocks an animal area in the journal and refreshes the game UI's match-3 button, then opens the
 * area reward popup with the area, reward value and currency type, finishing when it closes.
 * ForceFinish runs the same unlock and popup.
 */
namespace Assets.Scripts.Cutscene
{
    using System;

    [Serializable]
    public class UnlockAnimalAreaJournalNode : ActionNode
    {
         public string areaId;
         public int rewardValue;
         public global::SoftCurrencyType currencyType;
         private UIAreaRewardPopup areaRewardPopup;

        public override void Start()
        {
            base.Start();
            UnlockAnimalAreaJournal();
            ShowPopup();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();
            UnlockAnimalAreaJournal();
            ShowPopup();
        }

        private void UnlockAnimalAreaJournal()
        {
            MonoSingleton<GameController>.Instance.Journal.UnlockAnimalArea(areaId);

            // The match-3 button is refreshed right after the unlock.
            var areaWindow = MonoSingleton<UIMainController>.Instance.GetWindow<UIGameWindow>("GameUI");
            areaWindow.UpdateMatch3Button();
        }

        private void OnCloseUnlockPopup(PopupCallbackParameters parameters)
        {
            Finish();
        }

        private void ShowPopup()
        {
            areaRewardPopup = MonoSingleton<UIMainController>.Instance.GetWindow<UIAreaRewardPopup>("AreaRewardPopup");
            areaRewardPopup.SetData(areaId, rewardValue, currencyType);
            areaRewardPopup.OpenPopup(OnCloseUnlockPopup);
        }

    }
}
