/*
 * Builds one pool for each prefab in the inspector array, keyed by the prefab's name, and serves
 * pops and pushes by that key. Pops made without a state pass a DummyMemento.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine.Core.ObjectPool;
using Match3Engine.Memento;

namespace Match3Engine.ObjectPool
{
    public class PoolManager : MonoBehaviour
    {
        #region inspector fields

        [SerializeField]
        private GameObject[] pooled;

        #endregion inspector fields

        private Dictionary<string, Pool> _poolList;

        private void Awake()
        {
            _poolList = new Dictionary<string, Pool>();

            for (int i = 0; i < pooled.Length; ++i)
            {
                string key = pooled[i].name;
                Pool pool = new Pool(new PrefabCreator(pooled[i]));
                // Two prefabs with the same name make Dictionary.Add throw, so prefab names must
                // be unique.
                _poolList.Add(key, pool);
            }
        }

        private void OnDestroy()
        {
            foreach (var item in _poolList)
            {
                // Clears each pool before emptying the dictionary itself.
                item.Value.Clear();
            }
            _poolList.Clear();
        }

        public IPoolObject Pop(string group)
        {
            return Pop(group, new DummyMemento());
        }

        public IPoolObject Pop(string group, Match3Engine.Memento.IMemento state)
        {
            // An unknown group throws KeyNotFoundException; unlike Push, Pop has no fallback.
            return _poolList[group].Pop(state);
        }

        public T Pop<T>(string group) where T : IPoolObject
        {
            return Pop<T>(group, new DummyMemento());
        }

        public T Pop<T>(string group, Match3Engine.Memento.IMemento state) where T : IPoolObject
        {
            return _poolList[group].Pop<T>(state);
        }

        public void Push(string group, IPoolObject item)
        {
            if (_poolList.ContainsKey(group))
            {
                _poolList[group].Push(item);
            }
            else
            {
                // Objects with no matching pool are destroyed rather than kept.
                item.Destroy();
            }
        }
    }
}
