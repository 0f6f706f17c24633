using System.Collections.Generic;
using UnityEngine;

namespace NewJournal
{
    /// <summary>
    /// The quests tab of the journal: the story quests and the animal area quests, each in its own
    /// quest journal.
    /// </summary>
    public class UIQuestTab : MonoBehaviour, ITab
    {
        [SerializeField] protected string id;
        [SerializeField] protected List<UIQuestJournal> questJournals = new List<UIQuestJournal>();

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public List<UIQuestJournal> QuestJournals
        {
            get { return questJournals; }
        }

        public bool IsAvailable
        {
            get { return true; }
        }

        public bool IsOpened { get; set; }

        public TabGroup ParentGroup { get; set; }

        public virtual void InitTab()
        {
            if (questJournals.Count == 0)
            {
                questJournals.AddRange(GetComponentsInChildren<UIQuestJournal>(true));
            }

            // Each journal acts for the window the tab is in (input blocking, closing).
            UIBaseJournalWindow window = GetComponentInParent<UIBaseJournalWindow>(true);
            foreach (UIQuestJournal journal in questJournals)
            {
                journal.Init(window);
            }
        }

        public virtual void UpdateTab()
        {
            foreach (UIQuestJournal journal in questJournals)
            {
                journal.UpdateQuests();
            }
        }

        public virtual void OpenTab()
        {
            IsOpened = true;
            gameObject.SetActive(true);
            UpdateTab();
        }

        public virtual void CloseTab()
        {
            IsOpened = false;
            gameObject.SetActive(false);
        }
    }
}
