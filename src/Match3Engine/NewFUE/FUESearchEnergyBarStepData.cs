/*
 * Returns the screen point at the center of the energy bar's rainbow rect, converted through
 * FieldCamera.
 */
using UnityEngine;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public class FUESearchEnergyBarStepData : FUESearchItemStepData
    {
        public override Vector2 GetPosition()
        {
            var trans = MonoSingleton<HUDController>.Instance.EnergyBarSlider.rainbow;
            return FieldCamera.WorldToScreenPoint(trans.TransformPoint(trans.rect.center));
        }
    }

}
