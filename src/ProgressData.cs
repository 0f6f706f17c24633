/*
 * Serializable save state of a player's progress: hearts, match-3 level, boosters, currencies,
 * extra match-3 tracks, team data and analytics counters. Currencies are held twice: the
 * serialized Currencys list and the runtime m_Currency dictionary keyed by the enum's int value.
 * InitCurrency builds the dictionary from the list, Apply pushes list values into it, and Update
 * copies dictionary balances back into the list. The constructor, Update and Apply each add any
 * extra match-3 track from Match3Settings that additionalMatch3Levels lacks. Apply also clears
 * infinite-lives times and unlimited boosters when the clock reads earlier than SaveTime.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;
using Match3Engine.Core;
using static SocialServices;

[Serializable]
public class ProgressData : BaseData, ISerializationCallbackReceiver
{
    public int Hearts;
    public bool gdpr;
    public int Match3Level;
    public int Fails;
    public bool Match3LevelStarted;
    public bool Match3Entered;
    public string mk;
    public string mlt;
    public string s;
    public int rt;

	public bool WaitingForNextHeart;
    public int NextHeartRecoveryTime;
	public int InfinityLivesStartTime;
    public int InfinityLivesFinishTime;
    public int SaveTime;
    public int MST;

	public int WinningStreak;
	public int LosingStreak;

    public bool UsedMessegesEver;

    public int InviteFriendsAttemtsCount;
    public int LastLevelWithInviteFriends;

    public int LastLevelWithFacebookReminder;
    public int FacebookReminderAttemtsCount;



    public int LevelsInRowWithOutFail;

    public int LastLevelCompleted;
    public bool EverLoginToFacebook;
    public bool GiveFBGift;
    public bool GiveWIDGift;
    public bool EverRatedUs;
    public bool EverFollowUs;
    public List<AdditionalMatch3Data> additionalMatch3Levels = new List<AdditionalMatch3Data>();
    public List<CupData> cups = new List<CupData>();
    public List<string> ScheduledFUEs = new List<string>();

    /// <summary>
    /// The booster arrays are indexed by casting a BoosterType to int; the constructor sizes all
    /// three to the enum's value count.
    /// </summary>
    public int[] Boosters = new int[0];
    public int[] BoostsUsedCounter = new int[0];
    /// <summary>
    /// Per booster, the time until which it is unlimited, in DateTimeUtils.GetCurrentTime units;
    /// reset methods write 0.
    /// </summary>
    public int[] BoostersTime = new int[0];
    public int BuildNumber;

    public int MinSupportedVersion;
    public int MaxBundleVersion;
    public string syncValue;
    public DevToDev devToDev;
    public TeamData teamData;

    public List<AchievementData> CompletedAchievements = new List<AchievementData>();

    /// <summary>
    /// Runtime balances keyed by (int)SoftCurrencyType; not serialized and rebuilt from Currencys
    /// by InitCurrency.
    /// </summary>
    [NonSerialized]
    private Dictionary<int, int> m_Currency = new Dictionary<int, int>();
    /// <summary>
    /// Serialized balances; the default pair Stars 0 and Coins 300 is the same one
    /// InitListOfCurrencys restores when the list is null or empty.
    /// </summary>
    [SerializeField]
    private List<CurrencyData> Currencys = new List<CurrencyData>()
    {
        new CurrencyData() {type = SoftCurrencyType.Stars, value = 0},
        new CurrencyData() {type = SoftCurrencyType.Coins, value = 300}
    };

    public string did = string.Empty;

    public long LastSaveDate { get; set; }

    /// <summary>
    /// Fills the dictionary on first read if it is empty; HasCurrency(type), AddCurrency and
    /// SetCurrency use m_Currency directly and do not trigger this.
    /// </summary>
    public Dictionary<int, int> Currency
    {
        get
        {
            TryInitCurrency();
            return m_Currency;
        }
    }

    public ProgressData()
    {
        Hearts = ResourceManager.GetGameSettings().maxHearts;
        this.Match3Level = 1;
        BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();

        int minSupportedVersion = ResourceManager.GetGameSettings().minSupportedVersion;
        // MinSupportedVersion is still 0 here, so Max yields the setting when it is positive, and
        // 0 otherwise.
        if (minSupportedVersion != 0)
        {
            this.MinSupportedVersion = Math.Max(MinSupportedVersion, minSupportedVersion);
        }
        else
        {
            this.MinSupportedVersion = 0;
        }
        
        Boosters = new int[Enum.GetValues(typeof(BoosterType)).Length];
        BoostsUsedCounter = new int[Enum.GetValues(typeof(BoosterType)).Length];
        BoostersTime = new int[Enum.GetValues(typeof(BoosterType)).Length];


        devToDev = new DevToDev();

        Match3Settings settings = ResourceManager.GetMatch3Settings();
        // Adds one entry for each (type, key) pair in settings not already present, copying its
        // level; fails starts at 0.
        foreach (AdditionalMatch3Data match3 in settings.match3List)
        {
            if (additionalMatch3Levels.Find((x) => x.type == match3.type
                                                   && x.key == match3.key) == null)
            {
                additionalMatch3Levels.Add(new AdditionalMatch3Data()
                {
                    key = match3.key,
                    type = match3.type,
                    level = match3.level,
                });
            }
        }
    }

    public void SpendDevToDevCoins(int coins)
    {
		devToDev.coinsSpent += coins;	
	}

	public void ResetDevToDevStats()
	{
		devToDev.coinsSpent = 0;
		devToDev.lastSaveTime = 0;
	}

    public void UpdateSyncValue()
    {
        // The int overload of Random.Range excludes its maximum, so the stored text is any int
        // from MinValue to MaxValue minus one.
        syncValue = UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString();
    }

    /// <summary>
    /// Matches on key alone, so the first entry with that key is returned whatever its type; null
    /// if none.
    /// </summary>
    public AdditionalMatch3Data GetMatch3Data(string key)
    {
        return additionalMatch3Levels.Find((x) => x.key == key);
    }

    /// <summary>
    /// Creates and stores a level-1 entry when no entry matches both key and type, so it never
    /// returns null.
    /// </summary>
    public AdditionalMatch3Data GetMatch3Data(string key, Match3Type type)
    {
        AdditionalMatch3Data data = additionalMatch3Levels.Find((x) => x.key == key && x.type == type);

        if (data == null)
        {
            data = AddMatch3Data(key, type);
        }

        return data;
    }

    /// <summary>
    /// Adds unconditionally; GetMatch3Data(key, type) searches first so that it does not add a
    /// second entry for the same pair.
    /// </summary>
    public AdditionalMatch3Data AddMatch3Data(string key, Match3Type type)
    {
        AdditionalMatch3Data data = new AdditionalMatch3Data()
        {
            type = type,
            key = key,
            level = 1
        };

        additionalMatch3Levels.Add(data);

        return data;
    }

    /// <summary>
    /// Copies live values into the serialized fields: build and version numbers, save time, device
    /// id, current level key and type, currency balances, match-3 tracks and team data.
    /// </summary>
    public override void Update()
    {
        BuildNumber = ResourceManager.GetGeneralSettings().GetBuildNumber();
        MinSupportedVersion = ResourceManager.GetGameSettings().minSupportedVersion;
        SaveTime = DateTimeUtils.GetCurrentTime();
        did = AppUtils.GetDeviceId();
        mk = LevelLoadController.LevelKey;
        mlt = LevelLoadController.Match3Type.ToString();

        // Each listed currency takes its dictionary balance; a list entry whose type has no
        // dictionary key keeps its stored value. Reading Currency may fill the dictionary first.
        for (int i = 0; i < Currencys.Count; i++)
        {
            var curr = Currencys[i];
            if (Currency.ContainsKey((int)curr.type))
            {
                curr.value = Currency[(int)curr.type];
            }
        }

        Match3Settings settings = ResourceManager.GetMatch3Settings();
        foreach (AdditionalMatch3Data match3 in settings.match3List)
        {
            if (additionalMatch3Levels.Find((x) => x.type == match3.type 
                                                   && x.key == match3.key) == null)
            {
                additionalMatch3Levels.Add(new AdditionalMatch3Data()
                {
                    key = match3.key,
                    type = match3.type,
                    level = match3.level,
                });
            }
        }
        
        
        var controller = GameController.Instance.TeamsController;
        
        // With no current team, teamId and badge are written as 0; rt is copied either way.
        // teamData is a struct, so it is never null.
        if (controller.CurrentTeam != null)
        {
            teamData.teamId = controller.CurrentTeam.Id;
            teamData.badge = controller.CurrentTeam.Badge;
        }
        else
        {
            teamData.teamId = 0;
            teamData.badge = 0;
        }
        teamData.rt = controller.LastLivesRequestTime;
        
    }



    public override void Apply()
    {
        base.Apply();

        int cur = DateTimeUtils.GetCurrentTime();

        // Example: SaveTime 1000 and current time 900 clear both infinite-lives times and every
        // BoostersTime slot.
        if (cur < SaveTime) //Перевод часов назад запрещен
        {
            InfinityLivesFinishTime = 0;
			InfinityLivesStartTime = 0;

			ResetAllUnlimitedBoosters();
        }

        // SetCurrency changes only types already in the dictionary, so list entries for other
        // types are skipped.
        for (int i = 0; i < Currencys.Count; i++)
        {
            SetCurrency(Currencys[i].value, Currencys[i].type);
        }

        Match3Settings settings = ResourceManager.GetMatch3Settings();
        foreach (AdditionalMatch3Data match3 in settings.match3List)
        {
            if (additionalMatch3Levels.Find((x) => x.type == match3.type
                                                   && x.key == match3.key) == null)
            {
                additionalMatch3Levels.Add(new AdditionalMatch3Data()
                {
                    key = match3.key,
                    type = match3.type,
                    level = match3.level,
                });
            }
        }

        gdpr = PrivacyPolicyUtils.IsPrivacyPolicyShown;
    }

    /// <summary>
    /// Returns 0 when Materials is untracked. HasCurrency reads m_Currency without filling it
    /// first, so this also returns 0 while the dictionary is still empty.
    /// </summary>
    public int Materials
    {
        get
        {
            if (HasCurrency(SoftCurrencyType.Materials))
            {
                return GetCurrency(SoftCurrencyType.Materials);
            }

            return 0;
        }
    }

    public int Stars
    {
        get { return GetCurrency(); }
    }

    public int Coins
    {
        get { return GetCurrency(SoftCurrencyType.Coins); }
    }

    /// <summary>
    /// Reads the serialized list, not the dictionary, so the value can lag the live balance until
    /// Update copies it back.
    /// </summary>
    public int SavedCoins
    {
        get { return GetRawCurrency(SoftCurrencyType.Coins); }
    }

    public int[] GetBoosters()
    {
        return Boosters;
    }


    public bool HasAnyBooster()
    {
        return Array.Exists(Boosters, x => x > 0);
    }

    /// <summary>
    /// No range check: a type outside the array throws IndexOutOfRangeException.
    /// </summary>
    public int GetBooster(BoosterType type)
    {
        return Boosters[(int)type];
    }

    /// <summary>
    /// Returns the new count; a negative value subtracts.
    /// </summary>
    public int AddBooster(BoosterType type, int value)
    {
        return Boosters[(int)type] += value;
    }


    public bool HasCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        return m_Currency.ContainsKey((int)type);
    }

    /// <summary>
    /// True when the currency is tracked and its balance covers amount.
    /// </summary>
    public bool HasCurrency(SoftCurrencyType type, int amount)
    {
        int value;
        return Currency.TryGetValue((int)type, out value) && value >= amount;
    }

    /// <summary>
    /// At least one heart left to take.
    /// </summary>
    public bool HasEnoughHearts()
    {
        return Hearts > 0;
    }

    /// <summary>
    /// Throws KeyNotFoundException for a type missing from the dictionary.
    /// </summary>
    public int GetCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        return Currency[(int)type];
    }

    private int GetRawCurrency(SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        InitListOfCurrencys();

        // Throws NullReferenceException if the list has no entry for the type, since Find returns
        // null.
        var curr = Currencys.Find((x) => x.type == type);
        return curr.value;
    }

    public void AddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        // Uses m_Currency directly, so it throws KeyNotFoundException if the type is missing or
        // the dictionary has not been filled yet.
        m_Currency[(int)type] += value;
    }

    public void SetCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        if (HasCurrency(type))
        {
            m_Currency[(int)type] = value;
        }
    }

    public void SetAndAddCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        SetHiddenCurrency(value, type);
    }

    /// <summary>
    /// Ensures the type exists in both stores. A new list entry takes value; an existing one keeps
    /// its own, and that list value is what the dictionary gets. Example: list Coins 300, call with
    /// 50 gives dictionary Coins 300.
    /// </summary>
    public void SetHiddenCurrency(int value, SoftCurrencyType type = SoftCurrencyType.Stars)
    {
        var curr = Currencys.Find((x) => x.type == type);

        if (curr == null)
        {
            curr = new CurrencyData() { type = type, value = value };
            Currencys.Add(curr);

        }

        if (!HasCurrency(type))
        {
            m_Currency.Add((int)type, curr.value);
        }
        else
        {
            SetCurrency(curr.value, type);
        }

    }

    public void TryInitCurrency()
    {
        if (m_Currency.Count == 0)
        {
            InitCurrency();
        }
    }

    protected void InitListOfCurrencys()
    {
        if (Currencys == null || Currencys.Count == 0)
        {
            Currencys = new List<CurrencyData>()
            {
                new CurrencyData() {type = SoftCurrencyType.Stars, value = 0},
                new CurrencyData() {type = SoftCurrencyType.Coins, value = 300}
            };

        }
    }


    /// <summary>
    /// Copies list entries whose types CurrencySettings knows into the dictionary, adds each
    /// configured type still missing at its startValue, then adds list entries for dictionary types
    /// the list lacks. Add throws on a repeated key, so it expects an empty dictionary;
    /// TryInitCurrency checks that first.
    /// </summary>
    public void InitCurrency()
    {
        CurrencySettings settings = ResourceManager.GetCurrencySettings();

        InitListOfCurrencys();

        if (settings == null)
        {
            return;
        }

        if (Currencys.Count == 0)
        {
            foreach (var item in settings.AvailableCurrency)
            {
                m_Currency.Add((int)item.type, item.startValue);
            }
        }
        else
        {
            foreach (var curr in Currencys)
            {
                // Listed types unknown to settings stay in the list but never reach the
                // dictionary.
                bool exist = settings.HasItem(curr.type);
                if (exist)
                {
                    m_Currency.Add((int)curr.type, curr.value);
                }

            }
        }


        //Missing curr
        foreach (var curr in settings.AvailableCurrency)
        {
            if (!m_Currency.ContainsKey((int)curr.type))
            {
                m_Currency.Add((int)curr.type, curr.startValue);
            }
        }

        //RawCurr
        foreach (var curr in m_Currency)
        {
            bool exist = Currencys.Find((x) => (int)x.type == curr.Key) != null;
            if (!exist)
            {
                var currData = new CurrencyData()
                {
                    type = (SoftCurrencyType)curr.Key,
                    value = curr.Value
                };
                Currencys.Add(currData);
            }
        }
    }

    public List<CurrencyData> GetAllCurrency()
    {
        return Currencys;
    }

    public void OnBeforeSerialize()
    {
    }

    /// <summary>
    /// Fills a missing BoostersTime array and builds the dictionary from the loaded list.
    /// </summary>
    public void OnAfterDeserialize()
    {
        if (BoostersTime == null)
        {
            BoostersTime = new int[Enum.GetValues(typeof(BoosterType)).Length];
        }

        InitCurrency();
    }

	public bool IsActiveUnlimBooster(BoosterType type)
	{
		// A BoostersTime of 0 counts as inactive for any positive current time.
		return DateTimeUtils.GetCurrentTime() < BoostersTime[(int)type];
	}

	public void ActivateUnlimBooster(BoosterType type, int duration)
	{
		// Extends from the later of now and the current end, so durations stack. Example: now 100,
		// end 150, duration 60 gives 210; end 50 gives 160.
		BoostersTime[(int)type] = Mathf.Max(DateTimeUtils.GetCurrentTime(), BoostersTime[(int)type]) + duration;
	}

	public int GetUnlimBoosterSecondsLeft(BoosterType type)
	{
		// Negative once the unlimited period has ended.
		return BoostersTime[(int)type] - DateTimeUtils.GetCurrentTime();
	}

	public void ResetUnlimitedBooster(BoosterType type)
	{
		BoostersTime[(int)type] = 0;
	}

	public void ResetAllUnlimitedBoosters()
	{
		for (int i = 0; i < BoostersTime.Length; i++)
		{
			BoostersTime[i] = 0;
		}
	}

    /// <summary>
    /// A class, so the entries Update finds in Currencys are changed in place.
    /// </summary>
    [Serializable]
    public class CurrencyData
    {
        public SoftCurrencyType type;
        public int value;
    }


    [Serializable]
    public struct AchievementData
    {
        public AchievementIds id;
        public bool value;
    }

    [Serializable]
    public struct DevToDev
    {
        public int lastSaveTime;
        public int coinsSpent;
    }

    [Serializable]
    public struct TeamData
    {
        public int teamId;
        public int badge;
        public int rt;
    }
}
