/*
 * Passes the tab lifecycle on to a serialized business store: InitTab initialises the store,
 * UpdateTab refreshes it, and OpenTab shows the tab and opens the store.
 */
using UnityEngine;

namespace NewJournal
{
    /// <summary>
    /// The business tab of the journal: the business store, open once businesses are available.
    /// </summary>
    public class UIBusinessTab : MonoBehaviour, ITab
    {
        [SerializeField] protected string id;
        [SerializeField] protected Business.BusinessStore store;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public Business.BusinessStore Store
        {
            get { return store; }
        }

        public bool IsAvailable
        {
            // A missing GameController makes the tab unavailable, and the build manager is not
            // consulted.
            get { return GameController.HasInstance && MonoSingleton<GameController>.Instance.BuildManager.available; }
        }

        public bool IsOpened { get; set; }

        public TabGroup ParentGroup { get; set; }

        public virtual void InitTab()
        {
            store.Init();
        }

        public virtual void UpdateTab()
        {
            store.UpdateStore();
        }

        public virtual void OpenTab()
        {
            IsOpened = true;
            gameObject.SetActive(true);
            store.OpenStore();
        }

        public virtual void CloseTab()
        {
            // Only the tab's object is hidden here; nothing is called on the store.
            IsOpened = false;
            gameObject.SetActive(false);
        }
    }
}
