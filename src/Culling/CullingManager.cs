/*
 * Scene singleton that holds every culling bounds group. It initialises the groups with the target
 * camera in Awake, passes enable, disable and destroy on to each one, and routes item registration
 * and removal to a group chosen by name. Items must register after Awake, because a group's item
 * list is created by Init.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Culling
{
    public class CullingManager : MonoSingleton<CullingManager>
    {
        public Camera targetCamera;

        public CullingBoundsGroup[] cullingBoundsGroups;

        /// <summary>
        /// If no group has the given name, only an error is logged and the item is left untouched.
        /// </summary>
        public void Add(ICullingItem target, string groupName)
        {
            CullingBoundsGroup cullingBoundsGroup = FindGroup(groupName);
            if (cullingBoundsGroup != null)
            {
                cullingBoundsGroup.AddItem(target);
            }
            else
            {
                Debug.LogErrorFormat("[CullingManager] CullingBoundsGroup {0} are null", groupName);
            }
        }

        public void Remove(ICullingItem target, string groupName)
        {
            CullingBoundsGroup cullingBoundsGroup = FindGroup(groupName);
            if (cullingBoundsGroup != null)
            {
                cullingBoundsGroup.RemoveItem(target);
                return;
            }
            Debug.LogErrorFormat("[CullingManager] CullingBoundsGroup {0} are null", groupName);
        }

        /// <summary>
        /// Removes the first item in that group that matches the predicate, and turns it back on.
        /// </summary>
        public void Remove(Predicate<ICullingItem> predicate, string groupName)
        {
            CullingBoundsGroup cullingBoundsGroup = FindGroup(groupName);
            if (cullingBoundsGroup != null)
            {
                cullingBoundsGroup.RemoveItem(predicate);
                return;
            }
            Debug.LogErrorFormat("[CullingManager] CullingBoundsGroup {0} are null", groupName);
        }

        /// <summary>
        /// Shows every bound and item in all groups, while the culling groups keep running.
        /// </summary>
        public void TurnOff()
        {
            foreach (var group in cullingBoundsGroups)
            {
                group.TurnOff();
            }
        }

        private CullingBoundsGroup FindGroup(string groupName)
        {
            // If several groups share a name, the first one wins; if none matches, the result is
            // null.
            return cullingBoundsGroups.FirstOrDefault(x => x.groupName == groupName);
        }

        private void Awake()
        {
            // Unity runs Awake before OnEnable, so each group exists before it is enabled.
            foreach (var group in cullingBoundsGroups)
            {
                group.Init(targetCamera);
            }
        }

        private void OnEnable()
        {
            foreach (var group in cullingBoundsGroups)
            {
                group.OnEnable();
            }
        }

        private void OnDisable()
        {
            foreach (var group in cullingBoundsGroups)
            {
                group.OnDisable();
            }
        }

        protected override void OnDestroy()
        {
            foreach (var group in cullingBoundsGroups)
            {
                group.OnDestroy();
            }
            base.OnDestroy();
        }
    }
}
