/*
 * Moves one child part linearly from startPosition to endPosition, driven by a caller that passes
 * elapsed time and frame delta each frame. Each call inside the item's time window moves the child
 * by a fixed fraction of the total offset, and once the window has passed the child is snapped to
 * its end position. SetStartPosition is meant to be called before playback so the steps add up
 * from the right place.
 */
using System;
using UnityEngine;

namespace BuildingChildItems
{
    [Serializable]
    public class ChildMoveItem : ChildItem
    {
        [HideInInspector]
        public Vector3 startPosition;

        public Vector3 endPosition;

        [HideInInspector]
        public MovementType movementType;
        /// <summary>
        /// Snap threshold: once the next step would land within this distance of endPosition, the
        /// item is snapped to the end.
        /// </summary>
        public float maxDistanceDelta = 0.015f;
        


        public ChildMoveItem(Transform child)
            : base(child)
        {
        }

        /// <summary>
        /// The window runs from delayDuration to delay + duration + one extra frame, so a last step
        /// is still taken when the frame timing overshoots slightly.
        /// </summary>
        public void Move(float time, float deltaTime, bool activateChild = true)
        {
            var startTime = delayDuration;
            var endTime = duration + delayDuration + deltaTime;
            if (time >= startTime && time <= endTime)
            {
                SetActive(activateChild);
                // Per-frame step is the full offset scaled by deltaTime / duration, e.g. start
                // (0,0,0), end (1,0,0), duration 0.2, deltaTime 0.02 gives (0.1,0,0) each frame,
                // reaching the end in 10 frames.
                Vector3 deltaDist = (endPosition - startPosition) * deltaTime / duration;
                
                var distance = Vector3.Distance(child.localPosition + deltaDist, endPosition);
                if (distance <= maxDistanceDelta)
                {
                    deltaDist = endPosition - child.localPosition;
                    deltaDist = Vector3.zero;
                    SetEndPosition();
                }
                child.Translate(deltaDist);
            }

            // After the window, the child is forced to the end position even if frames were
            // skipped.
            if (time > endTime)
            {
                SetEndPosition();
            }
        }

        public void SetStartPosition()
        {
            child.localPosition = startPosition;
        }

        public void SetEndPosition()
        {
            child.localPosition = endPosition;
        }
    }
}
