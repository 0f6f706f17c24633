/*
 * Picks a sprite for each corner border renderer from which neighbouring sides are flagged in Env.
 * Components such as TransporterBack and Water fill Env for each side and then call UpdateState.
 * Awake must run before UpdateState, because it builds the table that maps each corner to its
 * sprite array.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class BorderedTile : MonoBehaviour
    {
        public BitArray Map;
        public Dictionary<int, bool> Env = new                                    Dictionary<int, bool>(8);
        public Sprite[] ltBorderSprites;
        public Sprite[] lbBorderSprites;
        public Sprite[] rtBorderSprites;
        public Sprite[] rbBorderSprites;
        public SpriteRenderer[] borders;

        protected Dictionary<Utils.TileBorder, Sprite[]> borderSprites;

        #region MonoBehaviour

        void Awake()
        {
            borderSprites = new Dictionary<Utils.TileBorder, Sprite[]>()
            {
                {Utils.TileBorder.LeftTop, ltBorderSprites},
                {Utils.TileBorder.LeftBottom, lbBorderSprites},
                {Utils.TileBorder.RightTop, rtBorderSprites},
                {Utils.TileBorder.RightBottom, rbBorderSprites},
            };
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each side value is used both as an Env key and as a bit flag. For example, if a corner's
        /// sides were 1 and 2 and only 2 were flagged, index would be 2. The position of index in
        /// that corner's GroundBorderMasks array picks the sprite; when the index is absent, the
        /// renderer is cleared. Env must contain every side listed in GroundBorderNears, or the
        /// dictionary lookup throws.
        /// </summary>
        public virtual void UpdateState()
        {
            var index = 0;
            foreach (var pair in Utils.GroundBorderNears)
            {
                var border = pair.Key;
                var sides = pair.Value;

                index = 0;
                foreach (var side in sides)
                {
                    if (Env[side])
                        index |= side;
                }

                // borders is indexed by the corner's enum value, so its order must match
                // Utils.TileBorder. Null slots are skipped.
                if (borders[(int) border] == null)
                    continue;
                var mask = Utils.GroundBorderMasks[border];
                var id = System.Array.IndexOf(mask, index);
                if (id >= 0)
                {
                    borders[(int) border].sprite = borderSprites[border][id];
                    borders[(int) border].color = Color.white;
                }
                else
                {
                    borders[(int) border].sprite = null;
                    borders[(int) border].color = Color.clear;
                }
            }
        }

        #endregion
    }
}
