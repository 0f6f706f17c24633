/*
 * Applies a configured customization skin to the action's building as an instant cutscene step.
 * Start and ForceFinish both copy CurrentSkin onto the building and apply it, and Start then
 * finishes at once.
 */
namespace Assets.Scripts.Cutscene
{
    using UnityEngine;

    /// <summary>
    /// Устанавливает скин для постройки магазина
    /// </summary>
    internal class ActionBuildingShopSkinSet : ActionBuildingBase
    {
        public string CurrentSkin;

        public override void Start()
        {
            base.Start();

            SetCurrentSkin();
            Finish();
        }

        public override void ForceFinish()
        {
            base.ForceFinish();

            SetCurrentSkin();
        }

        public override void Finish()
        {
            base.Finish();
        }

        public override void Update()
        {
        }

        /// <summary>
        /// Records the skin name on the building and also applies it visually through
        /// ChangeCustomizeSkin, so the stored and displayed skin both take the configured value.
        /// </summary>
        private void SetCurrentSkin()
        {
            var building = this.Building;
            building.CurrentSkin = this.CurrentSkin;
            building.ChangeCustomizeSkin(this.CurrentSkin);
        }
    }
}
