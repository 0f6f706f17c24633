/*
 * Applies a TitlePresetData to a title. Set loads each text reference that needs it, then clones
 * decorItemReferenceTemplate under root for each decor entry, copying its sprite data and position
 * and loading it when needed. Clear destroys the clones it made and drops the data, leaving the
 * text references loaded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
    public class UITitlePreset : UIPreset
    {
        public TitlePresetData data;

        public UISpriteAssetReference decorItemReferenceTemplate;

        public List<UITextMeshAssetRef> textAssetReferences = new List<UITextMeshAssetRef>();
        public List<UISpriteAssetReference> decorItems = new List<UISpriteAssetReference>();

        public override void Init(PresetData data)
        {
            this.data = (TitlePresetData)data;
        }

        public override void Set()
        {
            for (int i = 0; i < textAssetReferences.Count; i++)
            {
                if (textAssetReferences[i].NeedLoad())
                {
                    textAssetReferences[i].LoadObject();
                }
            }

            // data.DecorItems is the clone list TitlePresetData builds in OnEnable, not its
            // serialized list.
            for (int i = 0; i < data.DecorItems.Count; i++)
            {
                var decorItemData = data.DecorItems[i];
                // New clones are appended to decorItems, so Clear must run before another Set to
                // avoid keeping earlier clones.
                var decorItem = this.InstantiateClone(decorItemReferenceTemplate, root, Sibling.SetAsLastSibling, true, false);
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
                DestroyImmediate(decorItem.gameObject);
            }
            // Emptying the list after destroying keeps it from holding destroyed objects.
            decorItems.Clear();
            data = null;
        }
    }
}
