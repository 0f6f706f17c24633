/*
 * Border tile under a conveyor belt. For every direction in Utils.DirMap, DetectBorders flags the
 * side in the BorderedTile's Env when the neighbouring cell is not part of the belt, then redraws
 * the tile. It runs through Initialize, which Transporter calls after setting slot and
 * transporter.
 */
using Match3Engine;
using UnityEngine;

namespace Match3Engine
{
    public class TransporterBack : MonoBehaviour
    {
        public Slot slot;
        public Transporter transporter;
        private BorderedTile tile;
        /// <summary>
        /// When true, a neighbour counts as belt only if it has the same TransportId. When false,
        /// any nonzero transporter value counts.
        /// </summary>
        public bool basedOnTransporterID = false;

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

                if (basedOnTransporterID)
                    tile.Env[side] = !(FieldAssistant.main.GetTransporters(slot.x + offset[0], slot.y + offset[1]) == transporter.TransportId);
                else
                    tile.Env[side] = FieldAssistant.main.GetTransporters(slot.x + offset[0], slot.y + offset[1]) == 0;
            }


            // Adding TransportId to each border's sortingOrder lets belts with higher ids draw
            // above lower ones.
            if (basedOnTransporterID)
            {
                foreach (var spriteRenderer in tile.borders)
                {
                    spriteRenderer.sortingOrder += transporter.TransportId;
                }
            }

            tile.UpdateState();
        }

        #endregion
    }
}
