/*
 * Culls a fixed array of CullingBound objects against one camera. Init builds a CullingGroup with
 * one bounding sphere per bound, applies initial visibility, and then lets visibility events
 * switch each bound on or off. Disabling the component pauses the group, and OnDestroy shows all
 * bounds before disposing it.
 */
using UnityEngine;

namespace Culling
{
    public class SceneCullingGroupController : MonoBehaviour
    {
        public Camera targetCamera;
        public CullingBound[] bounds = new CullingBound[0];
        private CullingGroup group;
        private BoundingSphere[] spheres;

        private void Start()
        {
            Init();
        }

        protected void Init()
        {
            group = new CullingGroup();
            spheres = new BoundingSphere[bounds.Length];
            group.targetCamera = targetCamera;

            for (int i = 0; i < bounds.Length; ++i)
            {
                spheres[i].position = bounds[i].Position;
                spheres[i].radius = bounds[i].Radius;
            }
            group.SetBoundingSpheres(spheres);
            group.SetBoundingSphereCount(bounds.Length);
                
            for (int i = 0; i < bounds.Length; ++i)
            {
                bounds[i].SetActive(group.IsVisible(i));
            }
            group.onStateChanged += OnChange;
        }

        /// <summary>
        /// Virtual so subclasses can react differently; the event index equals the bound's array
        /// index.
        /// </summary>
        protected virtual void OnChange(CullingGroupEvent sphere)
        {
            bounds[sphere.index].SetActive(sphere.isVisible);
        }

        /// <summary>
        /// group is still null on the first OnEnable because Start, which creates it, runs later.
        /// </summary>
        private void OnEnable()
        {
            if (group != null)
            {
                group.enabled = true;
            }
        }

        private void OnDisable()
        {
            group.enabled = false;
        }

        private void OnDestroy()
        {
            for (int i = 0; i < bounds.Length; ++i)
            {
                bounds[i].SetActive(true);
            }

            group.onStateChanged -= OnChange;
            group.Dispose();
            group = null;
        }
    }
}
