/*
 * Keeps, per level number, a list of progress records in memory and converts progress data to and
 * from SimpleJSON trees. AddDataForLevel appends records, GetDataForLevel and RemoveDataForLevel
 * read and drop them, and LoadCurrent replaces the whole map with what ReadData returns.
 * SaveCurrent passes the map to WriteData only when at least one level is stored. The nested
 * classes nest their JSON top-down: LevelData holds LevelProgress entries under "progress", and
 * each LevelProgress holds CollectProgress entries under "collectData". Each DeserializeFromJson
 * reads back the same keys its SerializeToJson writes.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class LevelStat : MonoSingleton<LevelStat>
{
    /// <summary>
    /// A need/collected pair for one id. The values are copied as plain ints, and nothing checks
    /// that collected stays within need.
    /// </summary>
    public class CollectProgress
    {
        public int id;
        public int need;
        public int collected;
        
        /// <summary>
        /// Writes the three fields under the keys "id", "need" and "collected". DeserializeFromJson
        /// reads those same keys, so renaming a key on only one side breaks the round trip.
        /// </summary>
        public static JSONNode SerializeToJson(CollectProgress ci)
        {
            JSONNode json = new JSONClass();
            json["id"].AsInt = ci.id;
            json["need"].AsInt = ci.need;
            json["collected"].AsInt = ci.collected;
            return json;
        }

        public static CollectProgress DeserializeFromJson(JSONNode json)
        {
            var progress = new CollectProgress();
            progress.id = json["id"].AsInt;
            progress.need = json["need"].AsInt;
            progress.collected = json["collected"].AsInt;
            return progress;
        }
    }

    public class LevelProgress
    {
        public int moves;
        public int movesLimit;
        public CollectProgress[] collectData;
        
        /// <summary>
        /// collectData must be non-null. Each element is written to the same index of a JSON array,
        /// so DeserializeFromJson rebuilds the entries in their original order.
        /// </summary>
        public static JSONNode SerializeToJson(LevelProgress data)
        {
            var collectDataJson = new JSONArray();
            for (int i = 0; i < data.collectData.Length; i++)
            {
                collectDataJson[i] = CollectProgress.SerializeToJson(data.collectData[i]);
            }
            
            JSONNode json = new JSONClass();
            json["moves"].AsInt = data.moves;
            json["movesLimit"].AsInt = data.movesLimit;
            json["collectData"] = collectDataJson;
            return json;
        }

        public static LevelProgress DeserializeFromJson(JSONNode json)
        {
            var data = json["collectData"];
            // The array length comes from the stored JSON array's count, giving one
            // CollectProgress per stored entry.
            CollectProgress[] collectData = new CollectProgress[data.Count];
            for (int i = 0; i < collectData.Length; i++)
            {
                collectData[i] = CollectProgress.DeserializeFromJson(json["collectData"][i]);
            }
            
            var progress = new LevelProgress();
            progress.moves = json["moves"].AsInt;
            progress.movesLimit = json["movesLimit"].AsInt;
            progress.collectData = collectData;
            return progress;
        }
    }

    public class LevelData
    {
        public int level;
        public LevelProgress[] progress;

        /// <summary>
        /// The same pattern one level up: each LevelProgress is nested under "progress" at its own
        /// index. The progress field must be non-null.
        /// </summary>
        public static JSONNode SerializeToJson(LevelData data)
        {
            var progressJson = new JSONArray();
            for (int i = 0; i < data.progress.Length; i++)
            {
                progressJson[i] = LevelProgress.SerializeToJson(data.progress[i]);
            }
            
            JSONNode json = new JSONClass();
            json["level"].AsInt = data.level;
            json["progress"] = progressJson;
            return json;
        }

        public static LevelData DeserializeFromJson(JSONNode json)
        {
            var data = json["progress"];
            var progress = new LevelProgress[data.Count];
            for (int i = 0; i < progress.Length; i++)
            {
                progress[i] = LevelProgress.DeserializeFromJson(json["progress"][i]);
            }
            
            var stat = new LevelData();
            stat.level = json["level"].AsInt;
            stat.progress = progress;
            return stat;
        }
    }

    public string filepath = "levelstat.txt";
    /// <summary>
    /// Maps each level number to the progress records added for it, in insertion order.
    /// </summary>
    private Dictionary<int, List<LevelProgress>> currData = new Dictionary<int, List<LevelProgress>>();
    
    public void LoadCurrent()
    {
        currData = ReadData(filepath);
    }
    
    public void SaveCurrent()
    {
        // An empty map skips WriteData entirely.
        if (currData.Count > 0)
        {
            WriteData(currData, filepath);
        }
    }
    
    /// <summary>
    /// Appends rather than replaces. Calling this twice for level 4 leaves two records in level 4's
    /// list, and the progress object is stored by reference.
    /// </summary>
    public void AddDataForLevel(int levelNum, LevelProgress progress)
    {
        if (!currData.ContainsKey(levelNum))
        {
            currData.Add(levelNum, new List<LevelProgress>());
        }
        
        currData[levelNum].Add(progress);
    }
    
    public void RemoveDataForLevel(int levelNum)
    {
        if (currData.ContainsKey(levelNum))
        {
            currData.Remove(levelNum);
        }
    }
    
    /// <summary>
    /// Returns the stored list itself, so changes the caller makes alter currData. An unknown level
    /// gives null rather than an empty list.
    /// </summary>
    public List<LevelProgress> GetDataForLevel(int levelNum)
    {
        if (currData.ContainsKey(levelNum))
        {
            return currData[levelNum];
        }
        
        return null;
    }

    public static void WriteData(Dictionary<int, List<LevelProgress>> data, string filepath)
    {
    }
    
    public static Dictionary<int, List<LevelProgress>> ReadData(string filepath)
    {
        return new Dictionary<int, List<LevelProgress>>();
    }
}
