/*
 * Base for a preset applier bound to a preset id. Init receives the data; Set and Clear by default
 * start SetRoutine and ClearRoutine, which do nothing unless overridden; IsReady lets callers wait
 * for asynchronous clearing.
 */
using System.Collections;
using UnityEngine;

namespace Presets
{
    public abstract class UIPreset : MonoBehaviour
    {
        /// <summary>
        /// UIPresetManager compares this with PresetData.id to choose which data this preset
        /// receives.
        /// </summary>
        public int id;

        public RectTransform root;

        public virtual bool IsReady => true;

        public abstract void Init(PresetData data);

        public virtual void Set()
        {
            StartCoroutine(SetRoutine());
        }

        protected virtual IEnumerator SetRoutine()
        {
            yield break;
        }

        public virtual void Clear()
        {
            StartCoroutine(ClearRoutine());
        }

        protected virtual IEnumerator ClearRoutine()
        {
            yield break;
        }
    }
}
