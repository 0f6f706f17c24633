/*
 * Picks a sprite for each border of a path tile from the tile's neighbours. For every target in
 * Utils.GroundBorderNears, the set neighbour flags in Env are ORed into a mask. That mask is then
 * looked up in Utils.PathBorderMasks for the target.
 */
using UnityEngine;

namespace Match3Engine
{
    // Тайл с узкой тропинкой
    public class PathBorderedTile : BorderedTile
    {
        public PathBorderedTile()
        {
        }

        public override void UpdateState()
        {
            int mask = 0;
            foreach (var pair in Utils.GroundBorderNears)
            {
                var target = pair.Key;
                int[] direction = pair.Value;
                // Считаем значение соседей по маске
                mask = 0;
                foreach (int dir in direction)
                {
                    if (Env[dir])
                        mask |= dir;
                }

                if (borders[(int) target] == null) // нет тропинки
                    continue;

                int[] borderMasks = Utils.PathBorderMasks[target];
                // IndexOf returns the first matching position, and that position selects the
                // sprite in borderSprites. Without a match it returns -1, and the border is
                // cleared and disabled.
                int index = System.Array.IndexOf(borderMasks, mask);
                if (index >= 0) // есть тропинка
                {
                    borders[(int) target].enabled = true;
                    borders[(int) target].sprite = borderSprites[target][index];
                }
                else
                {
                    borders[(int) target].sprite = null;
                    borders[(int) target].enabled = false;
                }
            }
        }
    }
}
