/*
 * Shows and hides groups of sprite renderers by camera visibility, one group per sprite atlas.
 * Init, a context-menu command, gathers a location's renderers by atlas name and computes a
 * bounding sphere for each group. Start registers those spheres with a Unity CullingGroup on the
 * main camera and sets initial visibility; after that, the group's state-change callback toggles
 * each atlas. Hiding an atlas also unloads its texture, and OnDestroy shows everything again
 * before disposing the group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Object = System.Object;

namespace Culling
{
    public class CullingAtlasGroupExample : MonoBehaviour
    {
        public LocationAssetPart location;
        public List<CullingAtlas> targets;
        private BoundingSphere[] spheres;
        private CullingGroup group = new CullingGroup();
        private void Start()
        {
            group = new CullingGroup();
            // Sized to the target count; the group keeps this array, so positions filled in after
            // SetBoundingSpheres below are still used.
            spheres = new BoundingSphere[targets.Count];
            
            group.targetCamera = CameraController.Instance.MainCamera;
            group.SetBoundingSpheres(spheres);

            for (int i = 0; i < targets.Count; ++i)
            {
                spheres[i].position = targets[i].Position;
                spheres[i].radius = targets[i].Radius;
            }

            group.SetBoundingSphereCount(targets.Count);
                
            for (int i = 0; i < targets.Count; ++i)
            {
                targets[i].SetActive(group.IsVisible(i));
            }
            // Assigned with =, which replaces any earlier handler; each event carries the sphere
            // index, which matches the target index.
            group.onStateChanged = OnChange;
        }

        private void OnChange(CullingGroupEvent sphere)
        {
            targets[sphere.index].SetActive(sphere.isVisible);
        }

        /// <summary>
        /// Shows every atlas again so that destroying this component leaves no renderers hidden,
        /// then detaches and disposes the group.
        /// </summary>
        private void OnDestroy()
        {
            for (int i = 0; i < targets.Count; ++i)
            {
                targets[i].SetActive(true);
            }

            group.onStateChanged -= OnChange;
            group.Dispose();
            group = null;
        }

        /// <summary>
        /// Atlases with the same name in different location parts merge into one list, so each
        /// atlas name yields exactly one CullingAtlas. targets is replaced outright, and the
        /// culling group only learns of the targets present when Start runs.
        /// </summary>
        [ContextMenu("Init")]
        public void Init()
        {
            var luckySpritesDictionaryByAtlasNames = new Dictionary<string, List<SpriteRenderer>>();
            foreach (var part in location.locationParts)
            {
                foreach (var atlas in part.atlases)
                {
                    if (!luckySpritesDictionaryByAtlasNames.ContainsKey(atlas.spriteAtlasName))
                    {
                        luckySpritesDictionaryByAtlasNames.Add(atlas.spriteAtlasName, new List<SpriteRenderer>());
                    }
                    foreach (var sprites in atlas.assets)
                    {
                        luckySpritesDictionaryByAtlasNames[atlas.spriteAtlasName].AddRange(sprites.spriteRenderers);
                    }
                }
            }

            targets = new List<CullingAtlas>();
            foreach (var luckySpritesDictionaryByAtlasName in luckySpritesDictionaryByAtlasNames)
            {
                var atlas = new CullingAtlas();
                atlas.name = luckySpritesDictionaryByAtlasName.Key;
                atlas.spriteRenderers = luckySpritesDictionaryByAtlasName.Value;
                
                atlas.Recalculate();
                
                targets.Add(atlas);
            }
        }

        [Serializable]
        public class CullingAtlas: ICullingBound
        {
            public string name;
            public List<SpriteRenderer> spriteRenderers;
            private bool visible;
            private Vector3 position;
            private float radius;

            public bool Visible
            {
                get { return visible;}
                set { visible = value; }
            }

            public float Radius
            {
                get { return radius; }
                set { radius = value; }
            }

            public Vector3 Position
            {
                get { return position; }
                set { position = value; }
            }

            /// <summary>
            /// Hiding unloads the texture of the first renderer's sprite only, so the list must
            /// hold at least one renderer.
            /// </summary>
            public void SetActive(bool value)
            {
                Visible = value;
                foreach (var spriteRenderer in spriteRenderers)
                {
                    spriteRenderer.gameObject.SetActive(value);
                }
                if (!value)
                {
                    if (spriteRenderers[0].sprite)
                    {
                        Resources.UnloadAsset(spriteRenderers[0].sprite.texture);
                    }
                }
            }

            public void Recalculate()
            {
                SetSizes(spriteRenderers);
            }
            
            /// <summary>
            /// Takes each sprite's mesh vertices, offsets them by the renderer's local position and
            /// transforms them with the parent's transform. Depth is then folded into height as y +
            /// z·tan30°, so z 2 adds about 1.15 to y. Renderers without a sprite are skipped; if
            /// none has one, Min throws on the empty list.
            /// </summary>
            private void SetSizes(List<SpriteRenderer> spriteRenderers)
            {
                var listVectors = new List<Vector3>();

                var vTan = Mathf.Tan(30f * Mathf.Deg2Rad);

                foreach (var renderer in spriteRenderers)
                {
                    if (renderer.sprite == null)
                        continue;

                    IEnumerable<Vector3> vectors = renderer.sprite.vertices
                        .Select(x => renderer.transform.parent.TransformPoint(
                            new Vector3(x.x + renderer.transform.localPosition.x  ,x.y+renderer.transform.localPosition.y , renderer.transform.localPosition.z ))); //gets all vectors

                    vectors = vectors.Select(v => new Vector3(v.x, v.y + v.z * vTan, 0)); //transform to high isometric
                    listVectors.AddRange(vectors);
                }

                var minvx = listVectors.Min(v => v.x);
                var maxvx = listVectors.Max(v => v.x);
                var minvy = listVectors.Min(v => v.y);
                var maxvy = listVectors.Max(v => v.y);
                // Centre of the 2D bounding box and half its diagonal: a box from (0,0) to (6,8)
                // gives centre (3,4) and radius 5.
                Position = new Vector3(minvx + (maxvx - minvx) / 2, minvy + (maxvy - minvy) / 2);         

                Radius = Vector2.Distance(new Vector2(minvx, minvy), new Vector2(maxvx, maxvy)) / 2;
            }
        }
    }
}
