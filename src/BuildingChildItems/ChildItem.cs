/*
 * Abstract serializable base for animated child parts of a building. It holds the child Transform
 * to drive plus per-item timing. SetActive switches the child's GameObject, so child must be
 * assigned before it is called.
 */
using System;
using UnityEngine;

namespace BuildingChildItems
{
    [Serializable]
    public abstract class ChildItem
    {
        public Transform child;
        
        /// <summary>
        /// Seconds of the shared timeline that pass before this item starts animating.
        /// </summary>
        public float delayDuration;
        /// <summary>
        /// Length of the item's animation in seconds; subclasses divide by it to get per-frame
        /// steps, so it must not be zero.
        /// </summary>
        public float duration = 0.2f;

        public ChildItem()
        {
            
        }
        public ChildItem(Transform child)
        {
            this.child = child;
        }

        public void SetActive(bool state)
        {
            child.gameObject.SetActive(state);
        }
    }
}
