/*
 * Applies a ButtonPresetData to one sprite reference: Set copies the sprite data, then positions
 * the reference's RectTransform and loads it if needed; Clear empties the reference and drops the
 * data.
 */
using UnityEngine;

namespace Presets
{
    public class UIButtonPreset : UIPreset
    {
        public ButtonPresetData data;

        public UISpriteAssetReference spriteReference;

        public override void Init(PresetData data)
        {
            this.data = (ButtonPresetData)data;
        }

        public override void Set()
        {
            // The copy runs before the check on spriteReference; only positioning and loading are
            // guarded.
            SpriteObjectData.CopySpriteReferenceFromData(spriteReference, data.Data);
            if (spriteReference)
            {
                RectTransformData.CopyRectTranformFromData((RectTransform)spriteReference.transform, data.Data.position);
                if (spriteReference.NeedLoad())
                {
                    spriteReference.LoadObject();
                }
            }
        }

        public override void Clear()
        {
            if (spriteReference)
            {
                spriteReference.Clear();
            }

            data = null;
        }
    }
}
