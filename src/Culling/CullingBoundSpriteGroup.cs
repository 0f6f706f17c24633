/*
 * Bound that fits its sphere around all child sprites after projecting them onto a plane, and can
 * also turn its own GameObject on or off when its visibility changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Culling
{
    public class CullingBoundSpriteGroup : CullingBound
    {
        public bool setActive;

        public override void SetActive(bool value)
        {
            base.SetActive(value);
            if (setActive)
            {
                gameObject.SetActive(value);
            }
        }

        [ContextMenu("FindAllSpriteRenderers")]
        public void FindAllSpriteRenderers()
        {
            var spriteRenderers = GetComponentsInChildren<SpriteRenderer>(true);
            SetSizes(spriteRenderers);
        }

        private void SetSizes(IEnumerable<SpriteRenderer> spriteRenderers)
        {
            List<Vector3> positions = new List<Vector3>();
            // Depth is folded into height using tan 30°: a vertex at z = 2 moves up by about 1.15.
            var verticalTan = Mathf.Tan(30.0f * Mathf.Deg2Rad);
            foreach (var renderer in spriteRenderers)
            {
                if (renderer.sprite == null)
                {
                    continue;
                }
                // Each sprite vertex is offset by the renderer's local position and mapped through
                // the parent into world space, so the renderer's own rotation and scale are not
                // applied.
                IEnumerable<Vector3> verticies = renderer.sprite.vertices.Select(x => renderer.transform.parent.TransformPoint(new Vector3(x.x + renderer.transform.localPosition.x, x.y + renderer.transform.localPosition.y, renderer.transform.localPosition.z)));
                Vector3 Project(Vector3 v) => new Vector3(v.x, v.y + v.z * verticalTan, 0);
                verticies = verticies.Select(Project);
                positions.AddRange(verticies);
            }

            // If no renderer has a sprite, positions is empty and Min throws.
            var minx = positions.Min(v => v.x);
            var maxx = positions.Max(v => v.x);
            var miny = positions.Min(v => v.y);
            var maxy = positions.Max(v => v.y);

            // The center is the middle of the bounding box; for example, corners (0,0) and (6,8)
            // give center (3,4) and radius 5, which is half the diagonal.
            Position = new Vector3(minx + (maxx - minx) / 2, miny + (maxy - miny) / 2);
            Radius = Vector2.Distance(new Vector2(minx, miny), new Vector2(maxx, maxy)) / 2;
        }

        protected override void Reset()
        {
            FindAllSpriteRenderers();
        }
    }
}
