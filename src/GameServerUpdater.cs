/*
 * Polls a game server and keeps match-3 level bookkeeping in PlayerPrefs. GameServerUpdater does
 * nothing useful until StartUpdater gives it a GameServer and enables it. From then on it asks
 * that server to check itself on every frame where Time.time has passed the server's
 * NextCheckTime. Match3Internal stores a random id for each level, under a key built from the
 * level type, key and number. It also stores the last played level as three separate prefs.
 */
using UnityEngine;
using Assets.Scripts.Core;
using Assets.Scripts.Server;
using System;
using UnityEngine.Networking;

public class GameServerUpdater : MonoBehaviour
{
    private GameServer _target;
    /// <summary>
    /// Enabling the component is what starts Update, and Update reads _target on every frame, so
    /// this must be called before the component is enabled.
    /// </summary>
    public void StartUpdater(GameServer target)
    {
        _target = target;
        enabled = true;
    }

    void Update()
    {
        // The check fires on every frame until NextCheckTime moves past Time.time again.
        if (Time.time > _target.NextCheckTime)
        {
            _target.CheckServer();
        }
    }
}

public class Match3Internal
{
    public const string MATCH3_PREFIX = "match3.";
    private const string LAST_LEVEL_TYPE = "last_level_type";
    private const string LAST_LEVEL_KEY = "last_level_key";
    private const string LAST_LEVEL = "last_level";

    /// <summary>
    /// Gives the level part of the pref key. For example, type Default, an empty key and level 5
    /// give "Default..5", which is stored under "match3.Default..5".
    /// </summary>
    private string GetLevelInfo(Match3Engine.Match3Type levelType, string levelKey, int level)
    {
        return string.Format("{0}.{1}.{2}", levelType, levelKey, level);
    }

    private string GenerateActualId(Match3Engine.Match3Type levelType, string levelKey, int level)
    {
        string levelInfo = GetLevelInfo(levelType, levelKey, level);
        string id = Guid.NewGuid().ToString();
        PlayerPrefs.SetString(MATCH3_PREFIX + levelInfo, id);
        PlayerPrefs.Save();
        return id;
    }

    /// <summary>
    /// An id is created once for a level and returned unchanged on later calls, until ClearId
    /// empties it.
    /// </summary>
    public string GetInternalId(Match3Engine.Match3Type levelType, string levelKey, int level)
    {
        string id = PlayerPrefs.GetString(MATCH3_PREFIX + GetLevelInfo(levelType, levelKey, level));
        if (string.IsNullOrEmpty(id))
        {
            id = GenerateActualId(levelType, levelKey, level);
        }

        return id;
    }

    public void ClearId(Match3Engine.Match3Type levelType, string levelKey, int level)
    {
        string levelInfo = GetLevelInfo(levelType, levelKey, level);
        string id = PlayerPrefs.GetString(MATCH3_PREFIX + levelInfo);
        if (!string.IsNullOrEmpty(id))
        {
            // The key is kept but set to an empty string, which GetInternalId treats as missing,
            // so the next request for this level gets a fresh Guid.
            PlayerPrefs.SetString(MATCH3_PREFIX + levelInfo, string.Empty);
            PlayerPrefs.Save();
        }
    }

    public LevelCondition LastLevel
    {
        get
        {
            // Defaults are written only when all three keys are absent: type Default, an empty key
            // and level 1. A partly written set is read as it stands.
            if (!PlayerPrefs.HasKey(LAST_LEVEL) && !PlayerPrefs.HasKey(LAST_LEVEL_TYPE) && !PlayerPrefs.HasKey(LAST_LEVEL_KEY))
            {
                PlayerPrefs.SetString(LAST_LEVEL_TYPE, Match3Engine.Match3Type.Default.ToString());
                PlayerPrefs.SetString(LAST_LEVEL_KEY, string.Empty);
                PlayerPrefs.SetInt(LAST_LEVEL, 1);
            }

            Match3Engine.Match3Type type = (Match3Engine.Match3Type) Enum.Parse(typeof(Match3Engine.Match3Type), PlayerPrefs.GetString(LAST_LEVEL_TYPE));
            string key = PlayerPrefs.GetString(LAST_LEVEL_KEY);
            int level = PlayerPrefs.GetInt(LAST_LEVEL);

            LevelCondition result = new LevelCondition();
            result.match3Type = type;
            result.match3TypeKey = key;
            result.match3Level = level;

            return result;
        }
        set
        {
            // There is no PlayerPrefs.Save here, unlike the id methods, so these values reach disk
            // whenever prefs are next saved.
            PlayerPrefs.SetString(LAST_LEVEL_TYPE, value.match3Type.ToString());
            PlayerPrefs.SetString(LAST_LEVEL_KEY, value.match3TypeKey.ToString());
            PlayerPrefs.SetInt(LAST_LEVEL, value.match3Level);
        }
    }
}
