using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Assets.Scripts.Core;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// A chapter of the story: its days, in order, and the location (map area) it takes place in.
    /// Read from &lt;chapter id="training" location="0"&gt; with day elements inside. The player is
    /// on one day of the current chapter; a quest that finishes with NEXTDAY moves to the next
    /// day, and after the last day to the next chapter.
    /// </summary>
    public class Chapter
    {
        public string Id { get; private set; }

        /// <summary>
        /// The chapter's number, from 1, in the order of quests.xml.
        /// </summary>
        public int No { get; set; }

        public int LocationIndex { get; private set; }

        public Dictionary<int, Day> Days = new Dictionary<int, Day>();

        public int CurrentDayId { get; set; }

        public static Chapter ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            Chapter chapter = new Chapter();
            chapter.Id = reader.GetAttribute("id");
            int location;
            int.TryParse(reader.GetAttribute("location"), out location);
            chapter.LocationIndex = location;

            while (reader.ReadToFollowing("day"))
            {
                Day day = BaseQuestPack.Create<Day>(reader.ReadSubtree());
                if (day != null)
                {
                    day.ParentChapter = chapter;
                    chapter.Days.Add(day.Id, day);
                }
            }

            if (chapter.Days.Count > 0)
            {
                chapter.CurrentDayId = chapter.Days.Keys.Min();
            }

            return chapter;
        }

        /// <summary>
        /// Null when the current day id is not a day of the chapter.
        /// </summary>
        public Day GetCurrentDay()
        {
            Day day;
            return Days.TryGetValue(CurrentDayId, out day) ? day : null;
        }

        /// <summary>
        /// Starts the zero quests of the current day: the ones that begin by themselves.
        /// </summary>
        public void RunZeroQuests()
        {
            Day day = GetCurrentDay();
            if (day == null)
            {
                return;
            }

            foreach (Quest quest in day.Quests.Values.ToList())
            {
                if (quest.IsZeroQuest && quest.Status == Quest.State.Available)
                {
                    quest.Start();
                }
            }
        }

        /// <summary>
        /// Goes on to the next day, or after the last day to the next chapter.
        /// </summary>
        public void NextDay()
        {
            int[] later = Days.Keys.Where(x => x > CurrentDayId).OrderBy(x => x).ToArray();
            if (later.Length > 0)
            {
                CurrentDayId = later[0];
                RunZeroQuests();
                return;
            }

            QuestSystem questSystem = MonoSingleton<QuestSystem>.Instance;
            if (questSystem.NextChapter())
            {
                MonoSingleton<GameController>.Instance.OnChapterSwitch();
                questSystem.GetCurrentChapter().RunZeroQuests();
            }
        }
    }
}
