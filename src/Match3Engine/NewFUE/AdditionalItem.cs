using UnityEngine;

namespace Match3Engine.NewFUE
{
    public abstract class AdditionalItem : MonoBehaviour
    {
        public string key;
        RectTransform rectTransform;
        public GameObject webGL, mobile;
        public bool enableFromStart;

        public RectTransform RectTransform
        {
            get
            {
                if (!rectTransform)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                return rectTransform;
            }
        }

        private void Start()
        {
            if (enableFromStart)
                EnableHand(this);
        }

        public void EnableHand(AdditionalItem item)
        {
            bool desktop = false;
#if UNITY_WEBGL
#else
            desktop = true;
#endif

            if (item.webGL)
            {
                item.webGL.gameObject.SetActive(!desktop);
            }
            if (item.mobile)
            {
                item.mobile.gameObject.SetActive(desktop);
            }
        }

        public virtual AdditionalItem CreateItem()
        {
            var container = FUEController.fueInProgress.popup.root;
            var imageTransform = container.InstantiateClone(this.transform, container, Sibling.SetAsLastSibling);
            var item = imageTransform.GetComponent<AdditionalItem>();
            EnableHand(item);
            return item;
        }

        public virtual void DestroyItem()
        {
            Destroy(gameObject);
        }
    }

}
