/*
 * Border tile for water. DetectBorders flags a side in the BorderedTile's Env when the
 * neighbouring cell has no water, then redraws, so borders appear along the water's edge. Awake
 * must have fetched the tile before Initialize runs. A missing slot skips detection.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Water : MonoBehaviour
    {
        public Slot slot;
        private BorderedTile tile;

        #region MonoBehaviour

        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
            tile = GetComponent<BorderedTile>();
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        #endregion

        #region Public Methods

        public void Initialize()
        {
            DetectBorders();
        }

        #endregion

        #region Private Methods

        private void DetectBorders()
        {
            if (!slot)
                return;

            foreach (var pair in Utils.DirMap)
            {
                var side = pair.Key;
                var offset = pair.Value;

                tile.Env[side] = !FieldAssistant.main.GetWater(slot.x + offset[0], slot.y + offset[1]);
            }

            tile.UpdateState();
        }

        #endregion
    }
}
