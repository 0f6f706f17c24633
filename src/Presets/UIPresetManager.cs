/*
 * Applies presets from a PresetSettings list to the UIPreset components in uiPresets. Applying a
 * preset walks its data entries and calls Init then Set on each UIPreset whose id matches; entries
 * and components without a match are skipped. Clearing can be done on every preset at once or one
 * preset at a time, waiting on each preset's IsReady.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Presets
{
    public class UIPresetManager : MonoBehaviour
    {
        public PresetSettings presets;

        public List<UIPreset> uiPresets = new List<UIPreset>();

        public bool IsReady => this.uiPresets.TrueForAll(x => x.IsReady);

        public void SetPreset(Preset preset)
        {
            if (preset == null) return;
            // With duplicate ids, one data entry is applied to every matching component, and a
            // component matched by several entries ends with the last one's data.
            foreach (var presetdata in preset.data)
            {
                foreach (var item in this.uiPresets)
                {
                    if (presetdata.id == item.id)
                    {
                        item.Init(presetdata);
                        item.Set();
                    }
                }
            }
        }

        public void SetRandomPreset()
        {
            // Integer Random.Range excludes the upper bound, so the index runs from 0 to Count -
            // 1; an empty list makes index 0 out of range.
            var rndPreset = this.presets.presets[UnityEngine.Random.Range(0, this.presets.presets.Count)];
            SetPreset(rndPreset);
        }

        [ContextMenu("Load presets")]
        public void SetPreset()
        {
            SetPreset(0);
        }

        public void SetPreset(int index)
        {
            // Only the upper bound is checked: index 3 with three presets returns without applying
            // anything.
            if (presets.presets.Count - 1 < index) return;
            var preset = this.presets.presets[index];
            SetPreset(preset);
        }

        public int GetPresetSize()
        {
            // A missing PresetSettings counts as zero presets.
            if (presets == null) return 0;
            return this.presets.presets.Count;
        }

        [ContextMenu("Clear")]
        public void ClearPreset()
        {
            for (int i = 0; i < uiPresets.Count; i++)
            {
                uiPresets[i].Clear();
            }
        }
        public IEnumerator ClearStepByStepCoroutine()
        {
            for (int i = 0; i < uiPresets.Count; i++)
            {
                var uiPreset = uiPresets[i];
                // Waiting on IsReady after each Clear lets presets that clear asynchronously, such
                // as the gift preset, finish before the next one starts.
                uiPreset.Clear();
                yield return new WaitUntil(() => uiPreset.IsReady);
            }
        }
    }
}
