/*
 * Holds project-wide tuning values in one ScriptableObject: hearts, Facebook reminders, sharing,
 * deals, speed-up prices and first-session steps. Max match-3 levels are kept twice. One is the
 * serialized list edited in the inspector; the other is a runtime copy rebuilt after each
 * deserialization, and lookups and additions use that copy. Test behaviour depends on
 * GeneralSettings, read through ResourceManager. Update rewards are passed on to the linked
 * GameUpdatesRewardController.
 */
using System.Collections.Generic;
using UnityEngine;
using Match3Engine;

public class GameSettings : ScriptableObject, ISerializationCallbackReceiver
{
    public int maxHearts;
    public int oneHeartPrice;
    public int heartRecoveryTime;
    public int facebook_login_reward_coins;
    public int facebook_reminder_min_level;
    public int levels_between_facebook_reminder;
    public int max_display_attempts_facebook_reminder;
    public bool skipEndButton = true;
    public int memoryForUnload = 2050;


    public string maxQuest;

    /// <summary>
    /// Serialized source data only; at runtime, reads and writes go through the _maxMatch3Levels
    /// copy.
    /// </summary>
    public List<AdditionalMatch3Data> maxMatch3Levels;
    private List<AdditionalMatch3Data> _maxMatch3Levels;
    public List<AdditionalMatch3Data> MaxMatch3Levels { get { return _maxMatch3Levels; } }

    public void OnBeforeSerialize()
    {

    }

    public void OnAfterDeserialize()
    {
        // Building a new list means entries added at runtime do not change the serialized list the
        // asset saves.
        _maxMatch3Levels = new List<AdditionalMatch3Data>(maxMatch3Levels);
    }

    [SerializeField]
    private bool testFunctionality;
    /// <summary>
    /// The server test flag wins first. Production builds then force false. Only in other
    /// environments does the inspector flag decide.
    /// </summary>
    public bool IsTest 
    {
        get
        {
            if (ResourceManager.GetGeneralSettings().serverTestMode)
                return true;
            if (ResourceManager.GetGeneralSettings().environment == GeneralSettings.Environment.Production)
                return false;
            return testFunctionality;
        }
    }


    public int GetMaxMatch3Level(Match3Engine.Match3Type type, string key)
    {
        // Find returns the first match, so an earlier entry for the same type and key hides any
        // later one.
        AdditionalMatch3Data AdditionalMatch3Data = _maxMatch3Levels.Find(x => x.type == type && x.key == key);
        if (AdditionalMatch3Data != null)
        {
            return AdditionalMatch3Data.level;
        }
        else
        {
            // A missing entry is only logged in debug mode; callers get 0 either way.
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.LogError("Not Found max Match3 level");
            }
            return 0;
        }
    }

    /// <summary>
    /// Appends to the runtime copy without checking for an existing entry, and the serialized list
    /// is left untouched.
    /// </summary>
    public void AddMaxMatch3Level(Match3Engine.Match3Type type, string key, int maxLevel)
    {
        AdditionalMatch3Data item = new AdditionalMatch3Data
        {
            key = key,
            type = type,
            level = maxLevel
        };
        _maxMatch3Levels.Add(item);
    }

    [System.Serializable]
    public struct SFUEMatch3Arrow
    {
        public bool enable;
        public int maxLevel;
    }
    public SFUEMatch3Arrow match3DefaultArrow;


    [System.Serializable]
    public struct InviteFriendsInfo
    {
        public enum InviteType 
        {
            invitable_friends,
            share,
            native_invite_dialogue
        }
        public InviteType inviteType;
        public bool enableInviteFriends;
        
    }
    public InviteFriendsInfo inviteFriendsSettings;

    [System.Serializable]
    public struct SharingInfo
    {
        public bool enableShare;
        public bool enableFBShare;
        public bool enableMatch3Share;
        public bool enableZooShare;
        public bool enableNativeShare;
        public bool enableNativeShareSettingsWindow;

    }

    public SharingInfo sharingSettings;

    public bool autoSelectUnlimBoosters = true;
    public bool getMaxLevelFromServer = true;


    public int[] rewardDays;
    public int serverRelevantTimeForRewardDays;


    [System.Serializable]
    public struct DealForFail
    {
        public int PackageIndex;
        public int BombsCount;
        public int DynamiteCount;
        public int WarheadsCount;
        public int LightningCount;
        public int HammerCount;
        public int price;
        public float time;
        public int moves;
    }
    public DealForFail[] failDeals;
    public DealForFail[] lostLizardDeals;

    public bool ScreenNeverSleep;

    public string fueRecustomizationName;
    public int fueRecustomizationMatch3Level;
    public string fueRecustomizationBuildingName;
    public string fueHistoryPhotosName;
    public int fueHistoryPhotosMatch3Level;

    public bool useNextButtonInMatch3;
    public int minSupportedVersion;
    public bool googlePlayButton;

    public ParallaxInfo parallaxSettings;

    [System.Serializable]
    public struct SpeedUpPrice
    {
        public int timeLeft;
        public int priceValue;
    }
    public SpeedUpPrice[] speedUpPrices;

    public GameUpdatesRewardController gameUpdatesReward;


	public ProfileAvatarsDatabase avatarsSettings;

    public Products.ProductsPack dorberoIdReward;


    /// <summary>
    /// Returns the price of the first tier whose timeLeft is at or below the given value, so tiers
    /// must be ordered from largest to smallest. Example: tiers {3600, 50} and {600, 10} with
    /// timeLeft 1200 skip the first tier and return 10. Below every tier, the result is 0.
    /// </summary>
    public int GetSpeedUpPrice(int timeLeft)
    {
        for (int i = 0; i < speedUpPrices.Length; i++)
        {
            if (timeLeft >= speedUpPrices[i].timeLeft)
            {
                return speedUpPrices[i].priceValue;
            }
        }

        return 0;
    }

    public void CheckForGameUpdates()
    {
        // With no controller assigned, the update check is simply skipped.
        if (gameUpdatesReward != null)
        {
            gameUpdatesReward.Check();
        }
    }
}
