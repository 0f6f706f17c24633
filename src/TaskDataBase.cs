/*
 * A Unity asset holding a designer-edited list of task entries, with lookups that scan the list
 * for the entry matching an id or name and return one of its fields.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Match3/Builder/TaskDataBase")]
public class TaskDataBase : ScriptableObject
{
    [System.Serializable]
    public class TaskData
    {
        public string name;
        public int id;
        public string localizationKey;
        public Sprite icon;
        public float nearWinValue;
    }
    public float generalNearWinValue = 3;

    public List<TaskData> taskDatas = new List<TaskData>();

    public string GetNameByID(int id)
    {
        // The lookups by id return the first entry with that id, so a duplicate id later in the
        // list is never reached.
        return taskDatas.Find(x => x.id == id).name;
    }
    public int GetIDByName(string name)
    {
        var taskData = taskDatas.Find( x => x.name == name);
        if(taskData != null)
        return taskData.id;

        // An unknown name yields 0, which cannot be told apart from an entry whose id is 0.
        return 0;
    }

    public string GetLocalizationKeyByID(int id)
    {
        return taskDatas.Find(x => x.id == id).localizationKey;
    }

    public Sprite GetIconByID(int id)
    {
       return taskDatas.Find(x => x.id == id).icon;
    }
    
    public float GetNearWinValueByID(int id)
    {
        return taskDatas.Find(x => x.id == id).nearWinValue;
    }
}
