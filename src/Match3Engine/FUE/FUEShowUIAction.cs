/*
 * Base for tutorial actions that point at UI. After the base creates the additional items, it
 * moves each one a short way from the step's target toward the popup and turns it to face the
 * popup.
 */
using Match3Engine;
using UnityEngine;
using UnityEngine.UI;


using Assets.Scripts.Cutscene;
using DG.Tweening;
using UnityEngine.Events;


namespace Match3Engine.FUE
{
    public abstract class FUEShowUIAction : FUEAction
    {
        #region Methods
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for (int i = 0; i < additionalItems.Count; i++)
            {
                AdditionalItem item = additionalItems[i];

                // GetActionData must return FUESearchItemStepData; otherwise d is null and
                // GetPosition throws.
                FUESearchItemStepData d = GetActionData() as FUESearchItemStepData;

                Vector2 currentDefaultPosition = d.GetPosition();
                Vector3 currentPosition = FUEController.fueInProgress.popup.transform.position;
                Vector3 directionVector = (Vector3)currentDefaultPosition - currentPosition;
                // Lerp at 0.15 puts the item 15% of the way from the target to the popup, then
                // converts that point to world space.
                item.transform.position = FieldCamera.ScreenToWorldPoint(Vector3.Lerp(currentDefaultPosition, currentPosition, 0.15f));

                // The direction runs from popup to target, and adding 180° turns it around: a
                // target straight right of the popup gives 0° + 180° = 180°, pointing back at the
                // popup.
                item.transform.localEulerAngles = new Vector3(
                   0,
                   0,
                   Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg + 180.0f);
            }
        }
        #endregion
    }
}
