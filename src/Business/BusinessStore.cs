/*
 * Builds and refreshes a UI list of business entries, one per business from the build manager that
 * is not in the Gift state. Init clones the template under root for each such business. OpenStore
 * clears each business's notifier, adds entries for businesses that now qualify but have none yet,
 * then refreshes every entry through UpdateStore. GetItemById finds an entry by the id of its
 * origin business.
 */
#pragma warning disable 2649, 0649
using static App;
using System.Collections.Generic;
using UnityEngine;

namespace Business
{
    public class BusinessStore : MonoBehaviour
    {
        [SerializeField]
        protected RectTransform root = null;

        [SerializeField]
        protected UIBusinessItem template = null;

        protected List<UIBusinessItem> items = new List<UIBusinessItem>();

        public void Init()
        {
            for (int i = 0; i < GameController.Instance.BuildManager.items.Count; i++)
            {
                BusinessItem business = GameController.Instance.BuildManager.items[i];
                // Gift-state businesses get no entry here, but OpenStore adds one later once their
                // state has changed.
                if (business.CurrentState != BusinessItem.State.Gift)
                {
                    UIBusinessItem item = this.InstantiateClone(template, root, Sibling.SetAsLastSibling, true, false);
                    item.Origin = business;
                    items.Add(item);
                }
            }
        }

        public void OpenStore()
        {
            for (int i = 0; i < GameController.Instance.BuildManager.items.Count; i++)
            {
                BusinessItem business = GameController.Instance.BuildManager.items[i];
                // The notifier is cleared for every business, including Gift ones and ones that
                // already have an entry.
                GameController.Instance.UINotificationController.RemoveNotifier(UINotificationNames.Names.BusinessNode, business.id);
                // Entries are matched by business id, so a business already listed by Init or an
                // earlier OpenStore is not cloned twice.
                UIBusinessItem item = items.Find(x => x.Origin.id == business.id);
                if (!item)
                {
                    if (business.CurrentState != BusinessItem.State.Gift)
                    {
                        UIBusinessItem newItem = this.InstantiateClone(template, root, Sibling.SetAsLastSibling, true, false);
                        newItem.Origin = business;
                        items.Add(newItem);
                    }
                }
            }

            UpdateStore();
        }

        public void UpdateStore()
        {
            for (int i = 0; i < items.Count; i++)
            {
                UIBusinessItem item = items[i];
                item.UpdateInfo();
            }
        }

        public UIBusinessItem GetItemById(string id)
        {
            // List.Find returns null when no entry's origin has this id.
            return items.Find(x => x.Origin.id == id);
        }
    }
}
