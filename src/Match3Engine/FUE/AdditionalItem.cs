/*
 * Base Unity component for tutorial overlay pieces. CreateItem clones this object under a given
 * root, and EnableHand then switches the clone's webGL and mobile child objects on or off.
 * DestroyItem removes the object.
 */
using Match3Engine;
using UnityEngine;


using DG.Tweening;


namespace Match3Engine.FUE
{
    public abstract class AdditionalItem : MonoBehaviour
    {
        public string key;
        private RectTransform rectTransform;
        public RectTransform RectTransform
        {
            get
            {
                // Unity's overloaded bool is false for a missing or destroyed reference, so in
                // that case the component is fetched again; otherwise the cached one is reused.
                if (!rectTransform)
                    rectTransform = GetComponent<RectTransform>();

                return rectTransform;
            }
        }

        public GameObject webGL;
        public GameObject mobile;

        public bool enableFromStart = false;

        private void Start()
        {
            if (enableFromStart)
            {
                // Flagged items set their child visuals at Start; clones made by CreateItem get
                // the same call there.
                EnableHand(this);
            }
        }

        /// <summary>
        /// Acts on the item passed in, not on this one, so a prefab can configure its clone; absent
        /// children are skipped.
        /// </summary>
        public void EnableHand(AdditionalItem item)
        {
            bool isWebGL = false;
            isWebGL = true;
            if (item.webGL)
                item.webGL.gameObject.SetActive(!isWebGL);

            if (item.mobile)
                item.mobile.gameObject.SetActive(isWebGL);
        }

        public virtual AdditionalItem CreateItem(Transform root)
        {
            var i = root.InstantiateClone(transform, root, Sibling.SetAsLastSibling);
            var handItem = i.GetComponent<AdditionalItem>();
            EnableHand(handItem);

            return handItem;
        }
        public virtual void DestroyItem()
        {
            Destroy(gameObject);
        }
    }
}
