using UnityEngine;

namespace NewJournal
{
    /// <summary>
    /// The shop tab of the journal: the shop's pack types and the items of the chosen one, open
    /// once the shop is available.
    /// </summary>
    public class UIShopTab : MonoBehaviour, ITab
    {
        [SerializeField] protected string id;
        [SerializeField] protected UIShopTypeContainer shop;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public UIShopTypeContainer Shop
        {
            get { return shop; }
        }

        public bool IsAvailable
        {
            get { return global::Shop.ShopController.HasInstance && global::Shop.ShopController.Instance.isAvailable; }
        }

        public bool IsOpened { get; set; }

        public TabGroup ParentGroup { get; set; }

        public virtual void InitTab()
        {
            shop.Init();
        }

        public virtual void UpdateTab()
        {
            shop.UpdateContainer();
        }

        public virtual void OpenTab()
        {
            IsOpened = true;
            gameObject.SetActive(true);
            shop.UpdateContainer();
        }

        public virtual void CloseTab()
        {
            IsOpened = false;
            gameObject.SetActive(false);
        }
    }
}
