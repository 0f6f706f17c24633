/*
 * Scene component that describes one bounding sphere; SetActive only records the visibility that
 * CullingBoundsGroup reads to decide whether any bound is in view.
 */
using UnityEngine;

namespace Culling
{
    public class CullingBound : MonoBehaviour, ICullingItem, ICullingBound
    {
        [SerializeField]
        float radius;

        [SerializeField]
        Vector3 position;

        bool visible = true;
        public bool Visible { get { return visible; } set { visible = value; } }

        public float Radius { get { return radius; } set { radius = value; } }

        public Vector3 Position { get { return position; } set { position = value; } }

        public virtual void SetActive(bool value)
        {
            Visible = value;
        }

        /// <summary>
        /// Unity calls this in the editor when the component is added or reset; it seeds the sphere
        /// center from the object's position.
        /// </summary>
        protected virtual void Reset()
        {
            Position = transform.position;
        }
    }
}
