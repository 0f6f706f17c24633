/*
 * Scales one child part linearly from startScale to endScale over its time window, with the caller
 * passing elapsed time and frame delta each frame. Near the end the final step is replaced by the
 * exact remainder so the scale lands on endScale. SetStartScale and SetEndScale jump straight to
 * either extreme.
 */
using System;
using UnityEngine;

namespace BuildingChildItems
{
    [Serializable]
    public class ChildScaleItem : ChildItem
    {
        public Vector3 startScale;

        public Vector3 endScale;
        /// <summary>
        /// When the next step would land within this distance of endScale, the remaining gap is
        /// added instead of the fixed step.
        /// </summary>
        public float maxScaleDelta = 0.15f;
        

        public ChildScaleItem(Transform child)
            : base(child)
        {
        }
        
        public void Scale(float time, float deltaTime, bool activateChild = true)
        {
            var startTime = delayDuration;
            var endTime = duration + delayDuration + deltaTime;
            if (time >= startTime && time <= endTime)
            {
                SetActive(activateChild);
                // Step is the total scale change times deltaTime / duration; for 0 to (1,1,1) with
                // duration 0.2 and deltaTime 0.02 that is 0.1 per axis per frame.
                Vector3 deltaScale = (endScale - startScale) * deltaTime / duration;
                var distance = Vector3.Distance(child.localScale + deltaScale, endScale);
                if (distance <= maxScaleDelta)
                {
                    // At scale 0.9 the next step would reach 1.0, distance 0 ≤ 0.15, so the
                    // remainder 0.1 is added and the scale ends exactly on endScale.
                    deltaScale = endScale - child.localScale;
                }
                child.localScale += deltaScale;
            }
        }
        
        public void SetStartScale()
        {
            child.localScale = startScale;
        }
        
        public void SetEndScale()
        {
            child.localScale = endScale;
        }
    }
}
