using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using UnityEngine;

namespace Assets.Scripts.Quests
{
    /// <summary>
    /// One task of the story (or of an event pack or animal area): the player pays its price, its
    /// start cut-scene runs, and it is complete when the player finishes it (for a timed quest,
    /// once its building timer has run out or was skipped). Completing it opens the quests it
    /// names; the special name NEXTDAY moves the chapter on to its next day.
    ///
    /// Read from a quest element of quests.xml:
    /// &lt;quest id="q1" group="g1" line="main" price="1:5;2:3" pricetype="NONE" duration="0"
    ///        icon="Icon" start="StartAction" finish="FinishAction" onstart="a,b" onfinish="c,NEXTDAY"
    ///        speedup="Character" zero="false"/&gt;
    /// price is a list of currency:amount (SoftCurrencyType values); start and finish name
    /// cut-scene assets of the actions folder; duration is in seconds.
    /// </summary>
    public class Quest
    {
        public enum State
        {
            Locked,
            Available,
            Building,
            Complete
        }

        public const string NEXT_DAY = "NEXTDAY";

        private BaseQuestPack _pack;
        private int _timerStartTime;

        public string Id { get; private set; }
        public string GroupId { get; private set; }
        public string QuestLine { get; private set; }
        public Dictionary<int, int> PriceCurrency { get; private set; }
        public PriceType PriceType { get; private set; }
        public int Duration { get; private set; }
        public string IconName { get; private set; }
        public string StartAction { get; private set; }
        public string FinishAction { get; private set; }
        public string SpeedupCharacter { get; private set; }

        /// <summary>
        /// A zero quest starts by itself when its day is reached.
        /// </summary>
        public bool IsZeroQuest { get; private set; }

        public List<string> QuestsOnStart { get; private set; }
        public List<string> QuestsOnFinish { get; private set; }

        public State Status { get; set; }

        /// <summary>
        /// How many quests still have to open this one; it becomes available at zero.
        /// </summary>
        public int RequiredQuests { get; set; }

        public bool TimerActive { get; private set; }

        /// <summary>
        /// The building whose construction the quest's timer stands for.
        /// </summary>
        public string TimedBuilding { get; set; }

        /// <summary>
        /// The building the quest's cut-scene customized.
        /// </summary>
        public Building customizedBuilding;

        /// <summary>
        /// The day the quest belongs to; null for event packs and animal areas.
        /// </summary>
        public Day ParentDay
        {
            get { return _pack as Day; }
        }

        public int PriceStars
        {
            get
            {
                int stars;
                return PriceCurrency.TryGetValue((int)SoftCurrencyType.Stars, out stars) ? stars : 0;
            }
        }

        public int DurationTotal
        {
            get { return Duration; }
        }

        /// <summary>
        /// An empty quest, a parent for cut-scenes that belong to no quest.
        /// </summary>
        public Quest()
        {
            Id = string.Empty;
            GroupId = string.Empty;
            QuestLine = string.Empty;
            PriceCurrency = new Dictionary<int, int>();
            QuestsOnStart = new List<string>();
            QuestsOnFinish = new List<string>();
            Status = State.Locked;
        }

        /// <summary>
        /// Null when the element has no id.
        /// </summary>
        public static Quest ReadXml(XmlReader reader, BaseQuestPack pack)
        {
            reader.MoveToContent();
            string id = reader.GetAttribute("id");
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }

            Quest quest = new Quest();
            quest._pack = pack;
            quest.Id = id;
            quest.GroupId = reader.GetAttribute("group") ?? id;
            quest.QuestLine = reader.GetAttribute("line") ?? string.Empty;
            quest.IconName = reader.GetAttribute("icon") ?? id;
            quest.StartAction = reader.GetAttribute("start") ?? string.Empty;
            quest.FinishAction = reader.GetAttribute("finish") ?? string.Empty;
            quest.SpeedupCharacter = reader.GetAttribute("speedup");
            quest.Duration = ReadInt(reader.GetAttribute("duration"));
            quest.IsZeroQuest = reader.GetAttribute("zero") == "true";

            string priceType = reader.GetAttribute("pricetype");
            quest.PriceType = string.IsNullOrEmpty(priceType) ? PriceType.NONE : (PriceType)Enum.Parse(typeof(PriceType), priceType);

            string price = reader.GetAttribute("price");
            if (!string.IsNullOrEmpty(price))
            {
                foreach (string entry in price.Split(';'))
                {
                    string[] pair = entry.Split(':');
                    if (pair.Length == 2)
                    {
                        quest.PriceCurrency[ReadInt(pair[0])] = ReadInt(pair[1]);
                    }
                }
            }

            quest.QuestsOnStart.AddRange(ReadList(reader.GetAttribute("onstart")));
            quest.QuestsOnFinish.AddRange(ReadList(reader.GetAttribute("onfinish")));
            return quest;
        }

        private static int ReadInt(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }

        private static IEnumerable<string> ReadList(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                yield break;
            }

            foreach (string item in value.Split(','))
            {
                string name = item.Trim();
                if (name.Length > 0)
                {
                    yield return name;
                }
            }
        }

        public BaseQuestPack GetCurrentPack()
        {
            return _pack;
        }

        public string GetQuestIconName()
        {
            return IconName;
        }

        /// <summary>
        /// One of the quests that open this one is done; the last one makes it available.
        /// </summary>
        public void MakeAvailable(bool save)
        {
            RequiredQuests--;
            if (RequiredQuests <= 0 && Status == State.Locked)
            {
                Status = State.Available;
                if (save)
                {
                    MonoSingleton<QuestSystem>.Instance.SaveProgress();
                }
            }
        }

        /// <summary>
        /// The price has been paid: the quest is under way, the quests it opens on start become
        /// available and its start cut-scene plays.
        /// </summary>
        public void Start()
        {
            if (Status != State.Available)
            {
                return;
            }

            Status = State.Building;
            OpenQuests(QuestsOnStart);

            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                DTOQuest data = new DTOQuest
                {
                    taskId = Id,
                    taskType = QuestLine,
                    taskActionId = "started",
                    currencySpent = PriceCurrency,
                    currencyBalance = new Dictionary<int, int>(MonoSingleton<StorageController>.Instance.Progress.Currency)
                };
                MonoSingleton<AnalyticsController>.Instance.Call<IQuestHandler>(x => x.QuestStart(data));
            }

            PlayAction(StartAction, false);
            MonoSingleton<QuestSystem>.Instance.SaveProgress();
        }

        /// <summary>
        /// Starts the building timer of the quest's building, which the player then waits for or
        /// skips.
        /// </summary>
        public void StartTimer()
        {
            TimerActive = true;
            _timerStartTime = DateTimeUtils.GetCurrentTime();

            Building building = GetTimedBuilding();
            if (building != null)
            {
                building.StartTimedBuild(this);
            }

            if (MonoSingleton<QuestSystem>.HasInstance)
            {
                MonoSingleton<QuestSystem>.Instance.StartCoroutine(WaitForTimer());
            }
        }

        private System.Collections.IEnumerator WaitForTimer()
        {
            yield return new WaitUntil(() => !TimerActive || GetRemainingTime() <= 0);
            if (TimerActive)
            {
                OnTimerEnd(false);
            }
        }

        private void OnTimerEnd(bool skipped)
        {
            TimerActive = false;
            Building building = GetTimedBuilding();
            if (building != null)
            {
                building.BuildTimerTimeout(skipped);
            }
        }

        private Building GetTimedBuilding()
        {
            if (string.IsNullOrEmpty(TimedBuilding) || !GameController.HasInstance || MonoSingleton<GameController>.Instance.Locations == null)
            {
                return null;
            }

            return MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(TimedBuilding);
        }

        /// <summary>
        /// Seconds left on the timer; 0 when no timer runs.
        /// </summary>
        public int GetRemainingTime()
        {
            if (!TimerActive)
            {
                return 0;
            }

            return Mathf.Max(0, GetEndTime() - DateTimeUtils.GetCurrentTime());
        }

        /// <summary>
        /// The unix time the timer runs out.
        /// </summary>
        public int GetEndTime()
        {
            return _timerStartTime + Duration;
        }

        /// <summary>
        /// Coins to finish the timer now, by the time left (GameSettings speed-up prices).
        /// </summary>
        public int GetSkipPrice()
        {
            return ResourceManager.GetGameSettings().GetSpeedUpPrice(GetRemainingTime());
        }

        /// <summary>
        /// Pays the skip price and ends the timer; false when the player can't pay.
        /// </summary>
        public bool SkipTimer()
        {
            if (!TimerActive)
            {
                return true;
            }

            int price = GetSkipPrice();
            if (price > 0 && !MonoSingleton<GameController>.Instance.TrySubstractCurrency(price, SoftCurrencyType.Coins))
            {
                return false;
            }

            OnTimerEnd(true);
            MonoSingleton<QuestSystem>.Instance.SaveProgress();
            return true;
        }

        /// <summary>
        /// The quest is done: its building is finished, its finish cut-scene plays (with the
        /// quest-completed tracking at its end), the quests it opens become available, and NEXTDAY
        /// moves the chapter on.
        /// </summary>
        public void Complete()
        {
            if (Status == State.Complete)
            {
                return;
            }

            TimerActive = false;

            Building building = GetTimedBuilding();
            if (building != null && building.Parent == this)
            {
                building.FinishTimedBuild();
            }

            Status = State.Complete;
            OpenQuests(QuestsOnFinish);

            PlayAction(FinishAction, true);

            if (QuestsOnFinish.Contains(NEXT_DAY) && ParentDay != null && ParentDay.ParentChapter != null)
            {
                ParentDay.ParentChapter.NextDay();
            }

            MonoSingleton<QuestSystem>.Instance.SaveProgress();
        }

        private void OpenQuests(List<string> names)
        {
            foreach (string name in names)
            {
                Quest next = MonoSingleton<QuestSystem>.Instance.GetQuestByName(name);
                if (next != null)
                {
                    next.MakeAvailable(false);
                }
            }
        }

        /// <summary>
        /// Plays the named cut-scene with this quest as its parent; false when it has none or it
        /// can't be read.
        /// </summary>
        private bool PlayAction(string actionName, bool trackCompletion)
        {
            if (string.IsNullOrEmpty(actionName) || !MonoSingleton<ActionManager>.HasInstance)
            {
                return false;
            }

            ActionManager actionManager = MonoSingleton<ActionManager>.Instance;
            if (!actionManager.ReadFromScriptableObject(actionName, this))
            {
                return false;
            }

            if (trackCompletion)
            {
                actionManager.AddQuestFinishFinalActions(this);
            }

            actionManager.DoStart();
            return true;
        }
    }
}
