/*
 * Finds the center of the booster panel's rect in world space and turns it into a screen point
 * through FieldCamera.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUESearchBoosterPanelStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            var trans = MonoSingleton<HUDController>.Instance.BoosterPanelTrans.TargetElement;
            return FieldCamera.WorldToScreenPoint(trans.TransformPoint(trans.rect.center));
        }
    }
}
