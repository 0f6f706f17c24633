/*
 * A preset asset holding title decor sprites: the serialized decorItems list is cloned item by
 * item into m_decorItems when the asset is enabled, and DecorItems exposes those clones instead of
 * the serialized entries.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Presets
{
    [Serializable]
    [CreateAssetMenu(menuName = "Presets/TitlePresetData")]
    public class TitlePresetData : PresetData
    {
        [NonSerialized]
        private List<SpriteObjectData> m_decorItems;
        [SerializeField]
        private List<SpriteObjectData> decorItems = new List<SpriteObjectData>();
        public List<SpriteObjectData> DecorItems => m_decorItems;

        /// <summary>
        /// DecorItems is null until this has run, and the clone list is rebuilt on every enable.
        /// </summary>
        private void OnEnable()
        {
            m_decorItems = new List<SpriteObjectData>();
            for (int i = 0; i < decorItems.Count; i++)
            {
                var back = decorItems[i];
                var backClone = (SpriteObjectData)back.Clone();
                m_decorItems.Add(backClone);
            }
        }
    }
}
