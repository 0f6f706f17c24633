/*
 * Plain mutable data holder for one collectable item and its spawn and animation settings. It has
 * no behaviour of its own.
 */
using UnityEngine;

namespace Match3Engine
{
    public class CollectItemData
    {
        public int id;
        public Transform item;
        public Vector3 bornPos;
        public Vector3 punchDir;
        public float upScale;
        public string prefabName;
        public bool simple;
    }
}
