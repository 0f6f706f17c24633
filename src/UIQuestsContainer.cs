/*
 * Builds the quest journal list. Each quest group gets one element, nested under a heading for its
 * pack. Elements and headings come from two object pools created in Init, so Init must run before
 * anything is added. UpdateContent adds the current day's groups, then the animal-area groups,
 * then the event groups. It then removes groups with no available quest and refreshes the helpers.
 * Three maps must stay in step: _list, activePacks and activePacksElements.
 */
using Assets.Scripts.Quests;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIQuestsContainer : MonoBehaviour, ILocalize
{
    /// <summary>
    /// Keyed by QuestGroup.GroupId; this key is what stops a group from getting two elements.
    /// </summary>
    protected Dictionary<string, UIQuestElement> _list = new Dictionary<string, UIQuestElement>();
    protected List<QuestGroup> _availableQuests = new List<QuestGroup>();
    protected List<QuestGroup> _availableEventsQuests = new List<QuestGroup>();
    protected List<QuestGroup> _availableAnimalsQuests = new List<QuestGroup>();
    protected List<QuestGroup> _completedQuests = new List<QuestGroup>();
    public UIQuestElement elementTemplate;
    public RectTransform elementsRoot;

    public UIQuestPackElement packTemplate;

    public ObjectsPool<UIQuestElement> elementsPool;
    public ObjectsPool<UIQuestPackElement> groupsPool;

    public List<UIBaseJournalHelper> questsHelpers = new List<UIBaseJournalHelper>();

    /// <summary>
    /// Both keyed by PackId. A heading and its element list are always added and removed as a pair
    /// in AddQuestGroupElement and RemoveQuestGroupElement.
    /// </summary>
    public Dictionary<string, UIQuestPackElement> activePacks = new Dictionary<string, UIQuestPackElement>();
    public Dictionary<string, List<UIQuestElement>> activePacksElements = new Dictionary<string, List<UIQuestElement>>();

    public BaseQuestPack QuestPack { get; protected set; }
    public UIQuestJournal ParentJournal { get; protected set; }

    private int _previosQuestsCount;

    /// <summary>
    /// Switching to a different pack clears every element and heading first; setting the same pack
    /// again keeps the list as it is.
    /// </summary>
    public void SetQuestPack(BaseQuestPack questPack)
    {
        if (QuestPack != questPack)
        {
            RemoveAllQuests();
        }

        QuestPack = questPack;
    }

    /// <summary>
    /// The container reference is set on the template before the pool is built from it.
    /// </summary>
    public void Init(UIQuestJournal questJournal)
    {
        ParentJournal = questJournal;
        elementTemplate.questsContainer = this;
        elementsPool = new ObjectsPool<UIQuestElement>(elementTemplate);
        groupsPool = new ObjectsPool<UIQuestPackElement>(packTemplate);
    }

    /// <summary>
    /// A group that shows up in more than one list gets an element only once; later additions just
    /// call UpdateCurrentQuest. Nothing is removed here.
    /// </summary>
    public virtual void AddAvalailableQuests(bool needAnimation)
    {
        _availableQuests = GetCurrentDayQuestGroups();

        foreach (QuestGroup group in _availableQuests)
        {
            AddQuestElement(group, needAnimation);
        }

        _availableAnimalsQuests = GetAvailableAnimalsQuestGroups();

        foreach (QuestGroup group in _availableAnimalsQuests)
        {
            AddQuestElement(group, needAnimation);
        }

        _availableEventsQuests = GetAvailableEventsQuestGroups();

        foreach (QuestGroup group in _availableEventsQuests)
        {
            AddQuestElement(group, needAnimation);
        }
    }

    public void UpdateContent(bool needAnimation)
    {
        // Adding runs before removal, so a group whose GetAvalailableQuest is null is removed even
        // if it was only just added.
        AddAvalailableQuests(needAnimation);
        RemoveCompletedQuests();
        for (int i = 0; i < questsHelpers.Count; i++)
        {
            questsHelpers[i].UpdateHelper();
        }
    }

    public void UpdateAllTexts()
    {
        foreach (KeyValuePair<string, UIQuestElement> element in _list)
        {
            element.Value.UpdateTexts();
        }
    }

    public void RemoveAllQuests()
    {
        // The groups are copied into a list first, because RemoveQuestElement changes _list.
        // Elements whose GetQuestGroup is null are skipped and stay in _list.
        List<QuestGroup> groups = _list.Where(o => o.Value.GetQuestGroup() != null).Select(x => x.Value.GetQuestGroup()).ToList();
        foreach (QuestGroup group in groups)
        {
            RemoveQuestElement(group);

        }
        // Works on a ToList copy, since removal changes activePacks; this clears headings that
        // still remain after the element pass.
        foreach (KeyValuePair<string, UIQuestPackElement> pack in activePacks.ToList())
        {
            RemoveQuestGroupElement(pack.Key);
        }
    }

    public void RemoveCompletedQuests()
    {
        // Walks every group in the quest system, not just the displayed ones. RemoveQuestElement
        // ignores groups that have no element, and passing true hands removed elements to
        // DestroyItem.
        foreach (KeyValuePair<string, QuestGroup> pair in QuestSystem.Instance.AllQuestGroups)
        {
            if (pair.Value.GetAvalailableQuest() == null)
            {
                RemoveQuestElement(pair.Value, true);
            }
        }

    }

    public int GetCompletedQuestsCount()
    {
        // QuestPack must be set first, or this throws a NullReferenceException.
        return QuestPack.GetCompletedQuestGroups().Count;
    }

    public void AddNewQuest(QuestGroup questGroup)
    {
        AddQuestElement(questGroup);
    }

    public UIQuestElement GetFirstQuestElement()
    {
        // Throws InvalidOperationException when _list is empty. Which entry comes first follows
        // Dictionary enumeration order.
        return _list.First().Value;
    }

    public bool HasQuestElement(string questId)
    {
        return _list.ContainsKey(questId);
    }

    public UIQuestElement GetQuestElement(string questId)
    {
        // Throws KeyNotFoundException for an unknown id; check HasQuestElement before calling.
        return _list[questId];
    }

    public void RemoveElement(UIQuestElement questElement)
    {
        RemoveQuestElement(questElement.GetQuestGroup());
    }

    #region groups
    public virtual List<QuestGroup> GetCurrentDayQuestGroups()
    {
        QuestSystem questSystem = QuestSystem.Instance;
        Chapter chapter = questSystem.GetCurrentChapter();
        return chapter.GetCurrentDay().GetAvailableQuestGroups();
    }

    public List<QuestGroup> GetAvailableEventsQuestGroups()
    {
        QuestSystem questSystem = QuestSystem.Instance;
        List<EventPack> eventsPacks = questSystem.GetCurrentEventPacks();
        List<QuestGroup> groups = new List<QuestGroup>();

        for (int i = 0; i < eventsPacks.Count; i++)
        {
            for (int j = 0; j < eventsPacks[i].GetAvailableQuestGroups().Count; j++)
            {
                foreach (QuestGroup group in eventsPacks[i].GetAvailableQuestGroups())
                {
                    // Only groups whose GetAvalailableEventsQuest is not null are kept.
                    if (group.GetAvalailableEventsQuest() != null)
                    {
                        groups.Add(group);
                    }
                }

            }
        }

        return groups;
    }

    public List<QuestGroup> GetAvailableAnimalsQuestGroups()
    {
        QuestSystem questSystem = QuestSystem.Instance;
        Dictionary<string, AnimalAreaPack> animalsPacks = questSystem.AnimalAreaPacks;
        List<QuestGroup> groups = new List<QuestGroup>();

        // Every animal area pack contributes its available groups, with no further filtering.
        foreach (KeyValuePair<string, AnimalAreaPack> pack in animalsPacks)
        {
            groups.AddRange(pack.Value.GetAvailableQuestGroups());
        }

        return groups;
    }
    #endregion

    #region quests
    protected void AddQuestElement(QuestGroup questGroup, bool needAnimation = false)
    {
        // The heading is created first, so the activePacksElements entry that the next lines use
        // already exists. A null PackId throws here as a Dictionary key.
        AddQuestGroupElement(questGroup.PackId);

        if (!_list.ContainsKey(questGroup.GroupId))
        {
            UIQuestElement newElement = elementsPool.Pop();
            activePacksElements[questGroup.PackId].Add(newElement);
            // worldPositionStays false keeps the pooled element's local layout values under the
            // new heading.
            newElement.transform.SetParent(activePacks[questGroup.PackId].transform, false);
            if (!newElement.gameObject.activeSelf)
            {
                newElement.gameObject.SetActive(true);
            }
            newElement.SetQuestGroup(questGroup);
            newElement.ParentWindow = ParentJournal;
            _list.Add(questGroup.GroupId, newElement);
            if (needAnimation)
            {
                newElement.PlaySpawnAnimation();
            }
        }
        else
        {
            // For a group that already has an element, the element is refreshed instead of
            // duplicated.
            _list[questGroup.GroupId].UpdateCurrentQuest();
        }
    }

    protected void RemoveQuestElement(QuestGroup questGroup, bool needAnimation = false)
    {
        if (_list.ContainsKey(questGroup.GroupId))
        {
            UIQuestElement toRemove = _list[questGroup.GroupId];
            _list.Remove(questGroup.GroupId);

            // With a null or empty PackId the pack bookkeeping is skipped, and the heading is not
            // removed here.
            if (!string.IsNullOrEmpty(questGroup.PackId))
            {
                activePacksElements[questGroup.PackId].Remove(toRemove);
                // When the last element of a pack goes, its heading is hidden and returned to the
                // pool.
                if (activePacksElements[questGroup.PackId].Count == 0)
                {
                    RemoveQuestGroupElement(questGroup.PackId);
                }
            }

            if (needAnimation)
            {
                // The animated path passes the element to DestroyItem and does not push it back to
                // elementsPool here.
                toRemove.DestroyItem();
            }
            else
            {
                elementsPool.Push(toRemove);
                toRemove.gameObject.SetActive(false);
            }
        }
    }
    #endregion
    #region groupElements
    protected void AddQuestGroupElement(string questPack)
    {
        if (!activePacks.ContainsKey(questPack))
        {
            // The element list is created together with the heading, which keeps the two maps in
            // step.
            activePacksElements.Add(questPack, new List<UIQuestElement>());
            UIQuestPackElement newElement = groupsPool.Pop();
            newElement.transform.SetParent(elementsRoot, false);
            newElement.SetQuestGroup(questPack);
            activePacks.Add(questPack, newElement);
            if (!newElement.gameObject.activeSelf)
            {
                newElement.gameObject.SetActive(true);
            }
        }

    }

    /// <summary>
    /// The parameter holds a pack id, the same key used by activePacks and activePacksElements.
    /// </summary>
    protected void RemoveQuestGroupElement(string questGroup)
    {
        if (activePacks.ContainsKey(questGroup))
        {
            UIQuestPackElement toRemove = activePacks[questGroup];

            if (toRemove.gameObject.activeSelf)
            {
                toRemove.gameObject.SetActive(false);
            }
            activePacks.Remove(questGroup);
            activePacksElements.Remove(questGroup);
            groupsPool.Push(toRemove);
        }
    }
    #endregion

    public void OnLanguageSwitch()
    {
        // Only the quest elements are refreshed here; the pack headings are not touched.
        UpdateAllTexts();
    }
}
