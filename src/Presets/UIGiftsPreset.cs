/*
 * Builds gift animations from a GiftsPresetData, one instantiated prefab per gift entry, placed
 * under root, named by its id and positioned from its data. Clearing runs as a coroutine: IsReady
 * is false while it waits for every gift it captured to stop playing, and becomes true after they
 * are destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Presets
{
    public class UIGiftsPreset : UIPreset
    {
        public GiftsPresetData data;
        public List<UIAnimatedGiftList> gifts = new List<UIAnimatedGiftList>();

        protected bool m_IsReady;
        /// <summary>
        /// m_IsReady starts false, so this preset reports not ready until a clear has finished.
        /// </summary>
        public override bool IsReady => m_IsReady;

        public override void Init(PresetData data)
        {
            this.data = (GiftsPresetData)data;
        }

        public override void Set()
        {
            for (int i = 0; i < data.GiftItems.Count; i++)
            {
                var giftData = data.GiftItems[i];
                var gift = this.InstantiateClone(giftData.GetPrefab<UIAnimatedGiftList>(), root, Sibling.SetAsLastSibling, true, false);
                RectTransformData.CopyRectTranformFromData((RectTransform)gift.transform, giftData.position);
                gift.name = giftData.id;
                gifts.Add(gift);
            }
        }

        protected override IEnumerator ClearRoutine()
        {
            m_IsReady = false;
            // The current gifts and data are captured so that gifts and data from a Set made
            // during the wait are neither destroyed nor nulled by this routine.
            var clearing = new List<UIAnimatedGiftList>(gifts);
            var clearingData = data;
            // With no gifts, TrueForAll returns true and the wait ends on its first check.
            yield return new WaitUntil(() => clearing.TrueForAll(x => !x.IsPlaying));
            for (int i = 0; i < clearing.Count; i++)
            {
                var gift = clearing[i];
                DestroyImmediate(gift.gameObject);
            }

            gifts.RemoveAll(clearing.Contains);
            if (data == clearingData)
                data = null;
            m_IsReady = true;
        }
    }
}
