/*
 * Holds a quest task record; the constructor creates empty currency maps and reads the level, the
 * bundle version string, and the current chapter's day and id from QuestSystem.
 */
using System.Collections.Generic;
using Assets.Scripts.Quests;

public class DTOQuest
{
    public string taskId;
    public string taskType;
    public string taskActionId;
    public Dictionary<int, int> currencySpent;
    public int levelId;
    public bool locationUnlocked;
    public Dictionary<int, int> currencyBalance;
    public string bundleVersion;
    public int gameDay;
    public string location;
    public string customizationId;

    public DTOQuest()
    {
        currencySpent = new Dictionary<int, int>();
        currencyBalance = new Dictionary<int, int>();
        levelId = MonoSingleton<GameController>.Instance.GetMatch3Level();
        var bundleParams = MonoSingleton<AssetBundlesLoader>.Instance.ServerBundlesStorage.Bundles["settings"];
        var bundleVersion = bundleParams.version;
        var majorBundleVersion = ResourceManager.GetGeneralSettings().MajorBundleVersionInt;
        // this. is needed because the local bundleVersion hides the string field of the same name.
        this.bundleVersion = string.Format("{0}.{1}", majorBundleVersion, bundleVersion);
        // GetCurrentChapter is used without a check, so a null chapter makes this line throw
        // NullReferenceException.
        gameDay = MonoSingleton<QuestSystem>.Instance.GetCurrentChapter().CurrentDayId;
        location = MonoSingleton<QuestSystem>.Instance.CurrentChaperId;
    }
}
