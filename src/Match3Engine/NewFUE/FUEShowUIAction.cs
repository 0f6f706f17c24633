/*
 * After the base creates the additional items, places each one near the target screen position, on
 * the line toward the popup, and turns it by the angle of that line.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class FUEShowUIAction : FUEAction
    {
        protected override void ShowAdditionalItems()
        {
            base.ShowAdditionalItems();

            for (int i = 0; i < additionalItems.Count; ++i)
            {
                AdditionalItem item = additionalItems[i];
                FUESearchItemStepData data = GetActionData() as FUESearchItemStepData;
                Vector2 pos = data.GetPosition();
                Vector3 targetPos = FUEController.fueInProgress.popup.transform.position;
                Vector3 dif = (Vector3)pos - targetPos;
                // Places the item 15% of the way from the target toward the popup.
                item.transform.position = FieldCamera.ScreenToWorldPoint(Vector3.Lerp(pos, targetPos, 0.15f));
                // The Atan2 angle of dif plus 180 points the local x axis from the target toward
                // the popup; a target straight right of the popup gives 180 degrees.
                item.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg + 180);
            }
        }
    }
}
