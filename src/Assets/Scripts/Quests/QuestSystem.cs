/*
 * Builds the quest model from the "quests" settings XML and keeps it in a singleton. ReadXml walks
 * the mainstory, events and animalareas sections and creates chapters, event packs and animal area
 * packs, stamping each with the id of the location element it sits under. When at least one
 * chapter loads, the first chapter becomes current and every quest and quest group is flattened
 * into AllQuests and AllQuestGroups, which the lookup, counting and availability methods then
 * read. Initialize must run first, because it creates those indexes before calling ReadXml.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Linq;
using Assets.Scripts.Core;

namespace Assets.Scripts.Quests
{
    public class QuestSystem : MonoSingleton<QuestSystem>
    {
        /// <summary>
        /// Keyed by chapter id. Each chapter's No is its 1-based position among all chapter
        /// elements in the XML, counted across locations, and NextChapter steps through chapters by
        /// that No.
        /// </summary>
        public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>();
        public Dictionary<string, EventPack> EventPacks = new Dictionary<string, EventPack>();
        public Dictionary<string, AnimalAreaPack> AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
        /// <summary>
        /// Unlike the three pack dictionaries above, this is null until Initialize runs.
        /// CollectAllQuests fills it with quests from chapter days, event packs and animal area
        /// packs, and a key repeated anywhere makes Add throw.
        /// </summary>
        public Dictionary<string, Quest> AllQuests;
        public Dictionary<string, QuestGroup> AllQuestGroups;
        /// <summary>
        /// Set to the first loaded chapter by ReadXml and moved forward by NextChapter. It stays
        /// null until a chapter loads, and GetCurrentChapter passes it straight to ContainsKey,
        /// which throws on a null key.
        /// </summary>
        public string CurrentChaperId;

        public Dictionary<string, BaseQuestPack> AllPacks;

        /// <summary>
        /// Finds the 1-based position of CurrentChaperId in Constants.CHAPTERS by linear search;
        /// for example, if it equals the third entry the result is 3.
        /// </summary>
        public static int CurrentChapterIndex
        {
            get
            {
                if (MonoSingleton<QuestSystem>.HasInstance)
                {
                    for (var i = 0; i < Constants.CHAPTERS.Length; i++)
                    {
                        if (Constants.CHAPTERS[i].Equals(MonoSingleton<QuestSystem>.Instance.CurrentChaperId))
                        {
                            return i + 1;
                        }
                    }
                }

                // Returns 1 both when no QuestSystem instance exists and when the current id is
                // not in Constants.CHAPTERS, so a miss reads the same as the first chapter.
                return 1;
            }
        }

        /// <summary>
        /// Loaded at the start of ReadXml, before any event pack is parsed, because each parsed
        /// event pack is passed to its SetCondition.
        /// </summary>
        [UnityEngine.HideInInspector] public EventPackSettings eventSettings;

        protected override void Init()
        {
        }

        public void Initialize()
        {
            // Replaces every index with an empty dictionary so ReadXml can Add ids again; running
            // ReadXml a second time without this throws on the first repeated id.
            Chapters = new Dictionary<string, Chapter>();
            EventPacks = new Dictionary<string, EventPack>();
            AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
            AllQuests = new Dictionary<string, Quest>();
            AllQuestGroups = new Dictionary<string, QuestGroup>();
            AllPacks = new Dictionary<string, BaseQuestPack>();

            ReadXml();
        }

        public bool ReadXml()
        {
            eventSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetEventPackSettingsAsset(null, "EventPackSettings");

            var xmlFileAsset =
                MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "quests");
            // Without the settings asset nothing is parsed, and false is returned with Chapters
            // left as they were.
            if (!xmlFileAsset)
            {
                UnityEngine.Debug.Log("Problem loading XML");
                return false;
            }

            // One chapter counter is shared by every location in the mainstory section, so
            // numbering continues across locations: two chapters under the first location and one
            // under the second get 1, 2 and 3.
            int i = 1;
            MemoryStream stream = new MemoryStream(xmlFileAsset.bytes);
            XmlReader reader = XmlReader.Create(stream);
            // Moves onto the root element; the loop below then visits every element beneath it and
            // acts only on the three section names.
            reader.MoveToContent();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "mainstory":
                            XmlReader mainStoryReader = reader.ReadSubtree();
                            while (mainStoryReader.ReadToFollowing("location"))
                            {
                                var z = mainStoryReader.ReadSubtree();
                                // A subtree reader starts before its first node, so this Read
                                // moves it onto the location element, which lets GetAttribute
                                // return the id.
                                z.Read();
                                string locationID = z.GetAttribute("id"); //Запоминаем локацию
                                while (z.ReadToFollowing("chapter"))
                                {
                                    if (z.NodeType == XmlNodeType.Element)
                                    {
                                        switch (z.Name)
                                        {
                                            case "chapter":
                                                // The chapter parses only its own subtree, so the
                                                // location reader resumes after the chapter's
                                                // content.
                                                var chapter = Chapter.ReadXml(z.ReadSubtree());
                                                chapter.No = i;
                                                Chapters.Add(chapter.Id, chapter);
                                                i++;
                                                // Every day in the chapter gets the enclosing
                                                // location's id.
                                                foreach (var day in chapter.Days)
                                                {
                                                    day.Value.locationID = locationID;
                                                }
                                                break;
                                        }
                                    }
                                }
                            }

                            break;
                        case "events":
                            XmlReader eventReader = reader.ReadSubtree();
                            while (eventReader.ReadToFollowing("location"))
                            {
                                var z = eventReader.ReadSubtree();
                                z.Read();
                                string locationID = z.GetAttribute("id"); //Запоминаем локацию
                                while (z.ReadToFollowing("eventpack"))
                                {
                                    if (z.NodeType == XmlNodeType.Element)
                                    {
                                        switch (z.Name)
                                        {
                                            case "eventpack":
                                                // Create may return null; such packs are skipped and
                                                // never reach EventPacks or the event settings.
                                                var ep = BaseQuestPack.Create<EventPack>(z.ReadSubtree());
                                                if (ep != null)
                                                {
                                                    ep.locationID = locationID;
                                                    EventPacks.Add(ep.Id, ep);
                                                    eventSettings.SetCondition(ep);
                                                }

                                                break;
                                        }
                                    }
                                }
                            }

                            break;
                        case "animalareas":
                            XmlReader animalReader = reader.ReadSubtree();
                            while (animalReader.ReadToFollowing("location"))
                            {
                                var z = animalReader.ReadSubtree();
                                z.Read();
                                string locationID = z.GetAttribute("id"); //Запоминаем локацию
                                while (z.ReadToFollowing("animalarea"))
                                {
                                    if (z.NodeType == XmlNodeType.Element)
                                    {
                                        // No element-name switch is needed here, because
                                        // ReadToFollowing only stops on animalarea elements. Each
                                        // one becomes an AnimalAreaPack, and the pack is dropped
                                        // when Create returns null.
                                        var animalArea = BaseQuestPack.Create<AnimalAreaPack>(z.ReadSubtree());
                                        if (animalArea != null)
                                        {
                                            animalArea.locationID = locationID;
                                            AnimalAreaPacks.Add(animalArea.Id, animalArea);
                                        }
                                    }
                                }
                            }

                            break;
                    }
                }
            }

            // Success requires at least one chapter. With none, the flat indexes stay empty,
            // CurrentChaperId keeps its old value, and false is returned even if event or animal
            // area packs were loaded.
            if (Chapters.Count > 0)
            {
                // Starts on the first key the dictionary enumerates.
                CurrentChaperId = Chapters.First().Key;

                // Order matters: UpdateQuestsRelations walks AllQuests, so it must run after
                // CollectAllQuests has filled it.
                CollectAllQuests();
                CollectAllQuestGroups();
                UpdateQuestsRelations();
                return true;
            }
            else
            {
                return false;
            }
        }

        public void SaveProgress()
        {
            MonoSingleton<StorageController>.Instance.SaveAll();
        }

        /// <summary>
        /// Sums available quest groups from three sources: the current day of the current chapter,
        /// every animal area pack, and every event pack, where a group counts only if
        /// GetAvalailableEventsQuest returns a quest. For example, 2 groups on the day, 1 in an
        /// animal area, and 3 event groups of which 1 has such a quest give 4.
        /// </summary>
        public int GetAvailableQuestsCount()
        {
            int result = 0;

            // The chapter is used without a null check, so CurrentChaperId must name a loaded
            // chapter.
            Chapter chapter = GetCurrentChapter();
            Day day = chapter.GetCurrentDay();
            // A chapter with no current day adds nothing, but the pack counts below are still
            // added.
            if (day != null)
            {
                result = day.GetAvailableQuestGroups().Count;
            }

            foreach (KeyValuePair<string, AnimalAreaPack> animalAreaPack in AnimalAreaPacks)
            {
                result += animalAreaPack.Value.GetAvailableQuestGroups().Count;
            }

            List<EventPack> eventPacks = GetCurrentEventPacks();
            for (int i = 0; i < eventPacks.Count; i++)
            {
                EventPack eventPack = eventPacks[i];
                result += eventPack.GetAvailableQuestGroups().Count(x => x.GetAvalailableEventsQuest() != null);
            }

            return result;
        }

        /// <summary>
        /// Copies every loaded event pack into a new list with no filtering, so callers can change
        /// the list without altering EventPacks.
        /// </summary>
        public List<EventPack> GetCurrentEventPacks()
        {
            List<EventPack> eventPacks = new List<EventPack>();

            foreach (var eventPack in EventPacks)
            {
                eventPacks.Add(eventPack.Value);
            }

            return eventPacks;
        }

        public AnimalAreaPack GetAnimalAreaPack(string key)
        {
            if (AnimalAreaPacks.ContainsKey(key))
            {
                return AnimalAreaPacks[key];
            }

            return null;
        }


        /// <summary>
        /// Returns null when CurrentChaperId names no loaded chapter.
        /// </summary>
        public Chapter GetCurrentChapter()
        {
            if (Chapters.ContainsKey(CurrentChaperId))
            {
                return Chapters[CurrentChaperId];
            }

            return null;
        }

        /// <summary>
        /// Moves to the chapter whose No is one higher, found by scanning all chapters; from No 3
        /// it looks for No 4. It returns false and leaves CurrentChaperId unchanged when the
        /// current id is unknown or no chapter has the next number.
        /// </summary>
        public bool NextChapter()
        {
            int currentChapterIndex = 0;

            if (Chapters.ContainsKey(CurrentChaperId))
            {
                currentChapterIndex = Chapters[CurrentChaperId].No;

                foreach (var chapter in Chapters)
                {
                    if (chapter.Value.No == currentChapterIndex + 1)
                    {
                        CurrentChaperId = chapter.Key;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Flattens quests from every chapter day, then event packs, then animal area packs into
        /// AllQuests. Because it uses Add, a key found in two places throws, and AllQuests must
        /// already have been created by Initialize.
        /// </summary>
        public void CollectAllQuests()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var quest in day.Value.Quests)
                    {
                        AllQuests.Add(quest.Key, quest.Value);
                    }
                }
            }
            
            foreach (var eventPack in EventPacks)
            {
                foreach (var quest in eventPack.Value.Quests)
                {
                    AllQuests.Add(quest.Key, quest.Value);
                }
            }

            foreach (var animalArea in AnimalAreaPacks)
            {
                foreach (var quest in animalArea.Value.Quests)
                {
                    AllQuests.Add(quest.Key, quest.Value);
                }
            }
        }

        /// <summary>
        /// Flattens quest groups the same way, in the order chapter days, animal area packs, event
        /// packs; duplicate group keys throw here as well.
        /// </summary>
        public void CollectAllQuestGroups()
        {
            foreach (var chapter in Chapters)
            {
                foreach (var day in chapter.Value.Days)
                {
                    foreach (var questGroup in day.Value.QuestGroups)
                    {
                        AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                    }
                }
            }

            foreach (var animalArea in AnimalAreaPacks)
            {
                foreach (var questGroup in animalArea.Value.QuestGroups)
                {
                    AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                }
            }

            foreach (var eventPack in EventPacks)
            {
                foreach (var questGroup in eventPack.Value.QuestGroups)
                {
                    AllQuestGroups.Add(questGroup.Key, questGroup.Value);
                }
            }
        }

        /// <summary>
        /// Returns null for a name that is not in AllQuests.
        /// </summary>
        public Quest GetQuestByName(string name)
        {
            if (AllQuests.ContainsKey(name))
            {
                return AllQuests[name];
            }

            return null;
        }

        /// <summary>
        /// Calls TryRunEventPack once on every loaded event pack.
        /// </summary>
        public void UpdateFromLoadScene()
        {
            foreach (var eventPack in EventPacks)
            {
                eventPack.Value.TryRunEventPack();
            }
        }

        public void RunZeroQuests()
        {
            GetCurrentChapter().RunZeroQuests();
        }

        /// <summary>
        /// Clears the caller's list and refills it with quests whose status is Available or
        /// Building, so one list can be reused across calls without keeping earlier entries.
        /// </summary>
        public void GetAllAvailableQuests(ref List<Quest> quests)
        {
            quests.Clear();

            foreach (var quest in AllQuests)
            {
                var availableQuest = quest.Value;

                if (availableQuest.Status == Quest.State.Available || availableQuest.Status == Quest.State.Building)
                {
                    quests.Add(availableQuest);
                }
            }
        }

        /// <summary>
        /// Recomputes RequiredQuests as the number of times a quest is named in any quest's
        /// QuestsOnStart or QuestsOnFinish lists. It then sets every quest with a count of zero to
        /// Available, whatever its current status.
        /// </summary>
        public void UpdateQuestsRelations()
        {
            foreach (var quest in AllQuests)
            {
                // Counts are rebuilt from zero, so running this again does not double them.
                quest.Value.RequiredQuests = 0;
            }

            foreach (var quest in AllQuests)
            {
                var q = quest.Value;
                if (q.QuestsOnStart.Count > 0)
                {
                    foreach (var requiredQuestName in q.QuestsOnStart)
                    {
                        // Names that match no indexed quest are ignored and are not added.
                        if (AllQuests.ContainsKey(requiredQuestName))
                        {
                            AllQuests[requiredQuestName].RequiredQuests++;
                        }
                    }
                }

                if (q.QuestsOnFinish.Count > 0)
                {
                    foreach (var requiredQuestName in q.QuestsOnFinish)
                    {
                        if (AllQuests.ContainsKey(requiredQuestName))
                        {
                            AllQuests[requiredQuestName].RequiredQuests++;
                        }
                    }
                }
            }

            // For example, if A lists B in QuestsOnFinish and C lists B in QuestsOnStart, B ends
            // with 2 and keeps its status, while A and C, named nowhere, become Available.
            foreach (var quest in AllQuests)
            {
                if (quest.Value.RequiredQuests == 0)
                {
                    quest.Value.Status = Quest.State.Available;
                }
            }
        }
    }
}
