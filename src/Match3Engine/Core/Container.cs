/*
 * Holds at most one MonoBehaviour as a child and reports when it goes in or out. Insert and
 * Extract each run the overridable hook first and the public event after it, so subclasses react
 * before outside listeners. Because T is a MonoBehaviour, the null checks use Unity's equality, so
 * destroyed content counts as empty.
 */
namespace Match3Engine.Core
{
    using System;
    using UnityEngine;

    public class Container<T> : MonoBehaviour, IContainer<T> where T : MonoBehaviour
    {
        #region event stuffs

        public event Action<T> OnInsertEvent;
        public event Action<T> OnExtractEvent;

        #endregion event stuffs

        #region virtual properties

        public T Content { get; private set; }

        #endregion virtual properties

        #region methods

        /// <summary>
        /// Insert current object to the Content
        /// </summary>
        /// <param name="content"></param>
        public void Insert(T content)
        {
            if(content == null)
            {
                throw new NullReferenceException();
            }
            
            // A second Insert without an Extract in between throws, so callers must empty the slot
            // first.
            if(this.Content != null)
            {
                throw new Exception("Container is full.");
            }
            else
            {
                this.Content = content;
                // World position is kept while reparenting and then replaced by the local origin,
                // which snaps the content onto the container.
                this.Content.transform.SetParent(transform, true);
                this.Content.transform.localPosition = Vector3.zero;
                OnInsertHandler(this.Content);
                SafeCall(OnInsertEvent, this.Content);
            }
        }

        /// <summary>
        /// Extract current object outside the Content
        /// </summary>
        public T Extract()
        {
            var temp = Content;
            // The slot is cleared before the hook and event run, so handlers already see an empty
            // container. When the slot is empty, null is returned and nothing fires.
            this.Content = null;
            if(temp != null)
            {
                temp.transform.SetParent(null, true);
                OnExtractHandler(temp);
                SafeCall(OnExtractEvent, temp);
            }
            return temp;
        }

        protected virtual void OnInsertHandler(T content) { }
        protected virtual void OnExtractHandler(T content) { }

        private void OnDestroy()
        {
            Content = null;
        }

        private void SafeCall(Action<T> action, T arg)
        {
            if(action != null)
                action(arg);
        }

        #endregion methods
    }
}
