/*
 * Links a Unity CullingGroup to a set of bounds and a list of items. One sphere per bound is
 * watched for the target camera, and each change updates that bound. The items are shown while at
 * least one bound is visible and hidden otherwise. Init must run before any other member, since it
 * creates the group and the item list; OnDestroy or the finalizer disposes the group.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Culling
{
    [Serializable]
    public class CullingBoundsGroup
    {
        [SerializeField]
        CullingBound[] bounds = new CullingBound[0];

        [SerializeField]
        GameObject[] gameObjects;

        CullingGroup group;
        BoundingSphere[] spheres;

        List<ICullingItem> cullingItems;

        bool visible = true;

        public string groupName;

        public CullingBoundsGroup()
        {

        }

        public void Init(Camera targetCamera)
        {
            group = new CullingGroup();
            spheres = new BoundingSphere[bounds.Length];
            group.targetCamera = targetCamera;

            for (int i = 0; i < bounds.Length; i++)
            {
                // The spheres are copied once, so later changes to a bound's Position or Radius
                // are not seen by the group.
                spheres[i].position = bounds[i].Position;
                spheres[i].radius = bounds[i].Radius;
            }

            group.SetBoundingSpheres(spheres);
            group.SetBoundingSphereCount(bounds.Length);

            for (int i = 0; i < bounds.Length; i++)
            {
                bounds[i].SetActive(group.IsVisible(i));
            }

            cullingItems = new List<ICullingItem>();
            for (int i = 0; i < gameObjects.Length; i++)
            {
                cullingItems.Add(new CullingGameObjectItem(gameObjects[i]));
            }

            group.onStateChanged += OnChange;

            CheckAll();
        }

        protected void OnChange(CullingGroupEvent sphere)
        {
            // sphere.index matches the bounds array because the spheres were built in the same
            // order.
            bounds[sphere.index].SetActive(sphere.isVisible);
            CheckAll();
        }

        void CheckAll()
        {
            // With no bounds, Any returns false, so the items are hidden.
            bool anyVisible = bounds.Any(x => x.Visible); 
            // Items are only touched when the combined state flips.
            if (anyVisible!=visible)
            {
                SetActive(anyVisible);
            }
        }

        void SetActive(bool value)
        {
            visible = value;
            for (int i = 0; i < cullingItems.Count; i++)
            {
                cullingItems[i].SetActive(value);
            }
        }

        public void OnEnable()
        {
            group.enabled = true;
        }

        public void OnDisable()
        {
            group.enabled = false;
        }

        public void TurnOff()
        {
            for (int i = 0; i < bounds.Length; i++)
            {
                bounds[i].SetActive(true);
            }
            for (int i = 0; i < cullingItems.Count(); i++)
            {
                cullingItems[i].SetActive(true);
            }
        }

        public void OnDestroy()
        {
            group.onStateChanged -= OnChange;
            group.Dispose();
            group = null;
        }

        public void AddItem(ICullingItem item)
        {
            // A duplicate is ignored, and the item is synced to the current state at once.
            if (!cullingItems.Contains(item))
                cullingItems.Add(item);
            item.SetActive(visible);
        }

        public void RemoveItem(ICullingItem item)
        {
            if (cullingItems.Contains(item))
                cullingItems.Remove(item);
            // A removed item is left active so it is not stuck hidden.
            item.SetActive(true);
        }

        public bool RemoveItem(Predicate<ICullingItem> predicate)
        {
            // Only the first match is removed; the result tells whether anything was removed.
            var item = cullingItems.Find(predicate);
            if(item!=null)
            {
                item.SetActive(true);
            }
            return cullingItems.Remove(item);
        }

        public struct CullingGameObjectItem : ICullingItem
        {
            GameObject gameObject;

            public CullingGameObjectItem(GameObject go) : this()
            {
                gameObject = go;
            }

            public void SetActive(bool value)
            {
                gameObject.SetActive(value);
            }
        }

        ~CullingBoundsGroup()
        {
            if (group != null)
            {
                group.Dispose();
                group = null;
            }
        }
    }
}
