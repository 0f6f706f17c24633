/*
 * Serializable pairing of a group name with a prototype GameObject, for editing in the inspector.
 */
using UnityEngine;

namespace Match3Engine.ObjectPool
{
    [System.Serializable]
    public class PoolPrototype
    {
        public string group;

        public GameObject prototype;
    }
}
