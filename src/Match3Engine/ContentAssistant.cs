/*
 * Keeps a name-to-prefab index over the serialized cItems list and spawns clones on request. The
 * last awakened instance is published as the static main, which other board code uses to reach it.
 * Every lookup rebuilds the index first if the list size has changed since the last build. Each
 * spawned clone is renamed to the key it was requested by. A missing key logs an error and returns
 * null rather than throwing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The board's prefab factory: holds the prefabs of slots, chips, abilities, blockers and
    /// effects, keyed by the prefab's name, and hands out new instances of them.
    /// </summary>
    public class ContentAssistant : MonoBehaviour
    {
        public static ContentAssistant main;

        /// <summary>
        /// Every prefab the field asks for; GetItem finds them by their name.
        /// </summary>
        public List<GameObject> cItems = new List<GameObject>();

        private Dictionary<string, GameObject> _content;
        /// <summary>
        /// Set to -1 so that the first IndexContent call always builds the index.
        /// </summary>
        private int _indexedCount = -1;

        private void Awake()
        {
            // The newest instance takes over main. OnDestroy clears main only if it still points
            // here, so destroying an older instance does not wipe a newer one.
            main = this;
        }

        private void OnDestroy()
        {
            if (main == this)
            {
                main = null;
            }
        }

        /// <summary>
        /// The index is built on first use and again whenever the prefab list has changed size.
        /// </summary>
        private void IndexContent()
        {
            if (_content != null && _indexedCount == cItems.Count)
            {
                return;
            }

            _content = new Dictionary<string, GameObject>();
            foreach (GameObject item in cItems)
            {
                if (item != null)
                {
                    // If two prefabs share a name, the later one in cItems wins. Null entries are
                    // skipped but still count toward _indexedCount.
                    _content[item.name] = item;
                }
            }
            _indexedCount = cItems.Count;
        }

        public bool HasItem(string key)
        {
            IndexContent();
            // A null key is checked here because Dictionary.ContainsKey throws on null.
            return key != null && _content.ContainsKey(key);
        }

        public GameObject GetItem(string key)
        {
            GameObject prefab = GetPrefab(key);
            if (prefab == null)
            {
                return null;
            }

            // With no position given, the clone takes the prefab's own stored position and
            // rotation.
            return Spawn(prefab, key, prefab.transform.position, prefab.transform.rotation, null);
        }

        public GameObject GetItem(string key, Vector3 position)
        {
            GameObject prefab = GetPrefab(key);
            if (prefab == null)
            {
                return null;
            }

            return Spawn(prefab, key, position, prefab.transform.rotation, null);
        }

        public GameObject GetItem(string key, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject prefab = GetPrefab(key);
            if (prefab == null)
            {
                return null;
            }

            return Spawn(prefab, key, position, rotation, parent);
        }

        public T GetItem<T>(string key) where T : Component
        {
            GameObject item = GetItem(key);
            // The clone is spawned before the component check, so a null result may still leave a
            // new object in the scene.
            return item != null ? item.GetComponent<T>() : null;
        }

        public T GetItem<T>(string key, Vector3 position) where T : Component
        {
            GameObject item = GetItem(key, position);
            return item != null ? item.GetComponent<T>() : null;
        }

        private GameObject GetPrefab(string key)
        {
            IndexContent();
            GameObject prefab;
            if (key == null || !_content.TryGetValue(key, out prefab))
            {
                Debug.LogError("ContentAssistant: no item named '" + key + "'");
                return null;
            }

            return prefab;
        }

        private static GameObject Spawn(GameObject prefab, string key, Vector3 position, Quaternion rotation, Transform parent)
        {
            GameObject item = parent != null
                ? Instantiate(prefab, position, rotation, parent)
                : Instantiate(prefab, position, rotation);
            // Instantiate names clones with a "(Clone)" suffix. Resetting the name to the key
            // keeps the clone findable under the same name as its prefab.
            item.name = key;
            return item;
        }
    }
}
