/*
 * Keeps the list of content items stacked on a ground tile and ties them to the GroundComposite
 * that owns this object. New items go to the end of the list, but their art roots are inserted at
 * the front of the art composite. Attack forwards only to the first item. Destroy tears the items
 * down from last to first, destroys this object and the ground, then detaches the ground from its
 * slot.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Match3Engine
{
    public class ContentComposite : MonoBehaviour, IContentComposite, IContentItem
    {
        [SerializeField] private GroundComposite _parent;

        [SerializeField] private ArtRootComposite _artRoot;

        private List<ContentItem> _contentList;

        private void Awake()
        {
            _contentList = new List<ContentItem>();
        }

        /// <summary>
        /// Relies on the list created in Awake.
        /// </summary>
        public bool Empty => _contentList.Count <= 0;

        public void AddContent(ContentItem content)
        {
            _contentList.Add(content);
            _artRoot.compositeList.Insert(0, content.ArtRoot);
            content.SetParent(this);
        }

        public void RemoveContent(ContentItem content)
        {
            _contentList.Remove(content);
            _artRoot.compositeList.Remove(content.ArtRoot);
            content.SetParent(null);
        }

        public bool Attack()
        {
            // Only the earliest added item receives the hit, and its result is returned.
            return _contentList[0].Attack();
        }

        public IContentComposite GetParent()
        {
            return _parent;
        }

        /// <summary>
        /// Left empty because the parent is fixed by the serialized ground reference.
        /// </summary>
        public void SetParent(ContentComposite composite)
        {
        }

        public Slot GetSlot()
        {
            return _parent.GetSlot();
        }

        public void Destroy()
        {
            var slot = GetSlot();
            // Walks backwards so RemoveAt never shifts entries that have not been visited yet.
            for (var i = _contentList.Count - 1; 0 <= i; i--)
            {
                _contentList[i].Destroy();
                _contentList.RemoveAt(i);
            }

            Destroy(gameObject);
            Destroy(_parent.gameObject);

            // Unity's Destroy takes effect at the end of the frame, so _parent is still usable
            // here for ParentRemove.
            _parent.ParentRemove();
            _parent = null;
            _contentList = null;
        }
    }
}
