/*
 * Base for board content that can hang under a ContentComposite and leaves the field cache when
 * destroyed; subclasses provide ArtRoot and Attack.
 */
namespace Match3Engine
{
    using UnityEngine;
    using Core;

    public abstract class ContentItem : MonoBehaviour, IContentItem
    {
        private ContentComposite _rootComposite;
        
        #region IContentItem implementation

        public abstract ArtRootComponent ArtRoot { get; }
        
        public virtual void Destroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
            _rootComposite = null;
            
            // Destroy(this.gameObject) resolves to UnityEngine.Object.Destroy, not to this
            // parameterless method.
            Destroy(this.gameObject);
        }
    
        public virtual IContentComposite GetParent()
        {
            return _rootComposite;
        }

        public virtual void SetParent(ContentComposite composite)
        {
            if (composite != null)
            {
                // worldPositionStays is false and the local position is zeroed, so the item sits
                // at the composite's origin.
                transform.SetParent(composite.transform, false);
                transform.localPosition = Vector3.zero;
            }
            else
            {
                // Passing null detaches this item's transform from the current composite.
                transform.SetParent(null, false);
            }
            
            _rootComposite = composite;
        }
        
        #endregion
        
        public abstract bool Attack();
    }
}
