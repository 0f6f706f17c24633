/*
 * Creates pool objects by instantiating a prefab and returning its IPoolObject component.
 */
using Match3Engine.Core.ObjectPool;
using UnityEngine;

namespace Match3Engine.ObjectPool
{
    public class PrefabCreator : ICreator
    {
        private GameObject _prototype;

        public PrefabCreator(GameObject prototype)
        {
            _prototype = prototype;
        }

        public IPoolObject Create()
        {
            GameObject instance = GameObject.Instantiate(_prototype);
            // Drops Unity's (Clone) suffix so the name matches the prefab name that serves as the
            // pool key.
            instance.name = _prototype.name;
            return instance.GetComponent<IPoolObject>();
        }
    }
}
