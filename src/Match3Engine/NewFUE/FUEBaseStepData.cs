/*
 * Holds the data for each tutorial step: a popup text key, the shown and hidden popup positions,
 * and the mask settings that ShowMask in FUEAction applies to the image mask controller. GetScale
 * converts the current board zoom into a mask scale. FUEMaskProperties can be copied field by
 * field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Match3Engine.NewFUE
{
    [System.Serializable]
    public abstract class FUEBaseStepData
    {
        public string popupTextKey;
        /// <summary>
        /// Several shown positions share this single hide position.
        /// </summary>
        public List<Vector2> popupShownPositions;
        public Vector2 popupHidePositions;
        public FUEMaskProperties maskProperties;

        public virtual float GetScale()
        {
            // Screen-space length of one slot diagonal, used to fit the mask to the board zoom.
            Vector3 size = FieldCamera.WorldToScreenPoint(Vector3.one * FieldAssistant.main.slotOffset);
            // Projecting the origin as well and measuring between the two points cancels the
            // camera's screen offset, so only the zoom remains.
            Vector3 zeroSize = FieldCamera.WorldToScreenPoint(Vector3.zero);

            float distance = Vector3.Distance(size, zeroSize);
            // 135 screen units give scale 1; a 270-unit diagonal gives 2.
            return distance / 135;
        }
    }

    [System.Serializable]
    public class FUEMaskProperties
    {
        public bool isOn;
        public bool applyOnAWake;
        public Texture2D texture;
        [HideInInspector]
        public Vector2 position;
        public Vector2 size;
        /// <summary>
        /// ShowMask multiplies slice by its target scale, so this value is the slice at scale 1.
        /// </summary>
        public Vector2 slice;
        public Vector2 pivot;
        [HideInInspector]
        public Vector2 scale;
        public bool flipXY;
        public bool mirrorX;
        public bool mirrorY;
        public float opacity;
        public float additive;

        public FUEMaskProperties()
        {
        }

        /// <summary>
        /// Copies every field, including the hidden position and scale.
        /// </summary>
        public FUEMaskProperties(FUEMaskProperties copied)
        {
            isOn = copied.isOn;
            applyOnAWake = copied.applyOnAWake;
            texture = copied.texture;
            position = copied.position;
            size = copied.size;
            pivot = copied.pivot;
            scale = copied.scale;
            flipXY = copied.flipXY;
            mirrorX = copied.mirrorX;
            mirrorY = copied.mirrorY;
            opacity = copied.opacity;
            additive = copied.additive;
            slice = copied.slice;
        }
    }
}
