/*
 * A journal tab for training that counts as available only while a TrainingController instance
 * exists and reports isAvailable, and opening or closing it toggles its GameObject, with every
 * opening refreshing the item container.
 */
using UnityEngine;

namespace Training
{
    /// <summary>
    /// The training tab of the journal: the training items, open once trainings are available.
    /// </summary>
    public class UITrainingTab : MonoBehaviour, ITab
    {
        [SerializeField] protected string id;
        [SerializeField] protected UITrainingItemContainer itemContainer;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public bool IsAvailable
        {
            // HasInstance is tested first, so the && never reads Instance when no controller
            // exists.
            get { return TrainingController.HasInstance && MonoSingleton<TrainingController>.Instance.isAvailable; }
        }

        public bool IsOpened { get; set; }

        public TabGroup ParentGroup { get; set; }

        public virtual void InitTab()
        {
            itemContainer.Init();
        }

        public virtual void UpdateTab()
        {
            itemContainer.UpdateContainer();
        }

        public virtual void OpenTab()
        {
            IsOpened = true;
            gameObject.SetActive(true);
            // Runs after the object is activated, so the items refresh on every opening; closing
            // does no refresh.
            UpdateTab();
        }

        public virtual void CloseTab()
        {
            IsOpened = false;
            gameObject.SetActive(false);
        }
    }
}
