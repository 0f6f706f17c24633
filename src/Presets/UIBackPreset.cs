/*
 * Applies a BackPresetData to a UI background. Set copies the back sprite onto backAssetReference,
 * then positions and loads it when needed, and clones decorItemTemplate under root once per decor
 * entry, positioning each clone and loading it when needed. Clear destroys those clones and drops
 * the data, so Init must be called again before the next Set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
    public class UIBackPreset : UIPreset
    {
        public BackPresetData data;
        public UISpriteAssetReference backAssetReference;
        public UISpriteAssetReference decorItemTemplate;
        public List<UISpriteAssetReference> decorItems = new List<UISpriteAssetReference>();

        public override void Init(PresetData data)
        {
            this.data = (BackPresetData)data;
        }

        public override void Set()
        {
            //back
            SpriteObjectData.CopySpriteReferenceFromData(backAssetReference, data.Back);
            // The back is positioned and loaded only when the reference exists and NeedLoad is
            // true; otherwise its transform is left as it was.
            if (backAssetReference && backAssetReference.NeedLoad())
            {
                RectTransformData.CopyRectTranformFromData((RectTransform)backAssetReference.transform, data.Back.position);
                backAssetReference.LoadObject();
            }

            //decor
            for (int i = 0; i < data.DecorItems.Count; i++)
            {
                var decorItemData = data.DecorItems[i];
                // Clones are appended, not reused, so Clear should run before another Set.
                var decorItem = this.InstantiateClone(decorItemTemplate, root, Sibling.SetAsLastSibling, true, false);
                SpriteObjectData.CopySpriteReferenceFromData(decorItem, decorItemData);

                RectTransformData.CopyRectTranformFromData((RectTransform)decorItem.transform, decorItemData.position);

                if (decorItem.NeedLoad())
                {
                    decorItem.LoadObject();
                }

                decorItems.Add(decorItem);
            }
        }

        public override void Clear()
        {
            for (int i = 0; i < decorItems.Count; i++)
            {
                var decorItem = decorItems[i];
                // DestroyImmediate removes each clone at once rather than at the end of the frame.
                DestroyImmediate(decorItem.gameObject);
            }

            decorItems.Clear();
            data = null;
        }
    }
}
