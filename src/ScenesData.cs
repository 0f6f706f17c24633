/*
 * Keeps per-scene saves and picks one by progressData.s. A null or empty scene name maps to
 * defaultScene, which wraps the BuildingData and CharacterData passed to the constructor. Named
 * scenes live in sceneDatas, are created on first request and are serialized.
 */
using System.Collections.Generic;
using CharacterSystem;
using UnityEngine;

[System.Serializable]
public class ScenesData : BaseData
{
    [SerializeField]
    protected List<SceneData>   sceneDatas      = new List<SceneData>();
           /// <summary>
           /// Neither this field nor progressData is serialized, being non-public without
           /// SerializeField, so both must come from the constructor.
           /// </summary>
           protected SceneData  defaultScene;
    private ProgressData progressData;
    
    public ScenesData(ProgressData progressData, BuildingData buildingData, CharacterData characterData)
    {
        this.progressData = progressData;
        
        defaultScene = new SceneData()
        {
            bd = buildingData,
            cd = characterData,
        };
    }
    
    //  предоставляет доступ к текущим данным сцены.
    // при первом запуске игры данных для сцены не существует, поэтому создаём пустую
    public SceneData GetCurrentSceneData()
    {
        // With s empty this returns defaultScene, never null, so a new entry is created only for a
        // named scene that is not yet in the list.
        SceneData sc = GetSceneData(progressData.s);
        
        if (sc == null)
        {
            SceneData sceneData = new SceneData()
            {
                n = progressData.s,
            };
            sceneDatas.Add(sceneData);
            return sceneData;
        }

        return sc;
    }

    public SceneData GetSceneData(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return defaultScene;
        }
        
        for (int i = 0, count = sceneDatas.Count; i < count; i++)
        {
            if (sceneDatas[i].n.Equals(name))
            {
                return sceneDatas[i];
            }
        }

        return null;
    }

    //  проверяет существует ли сцена
    public bool HasScene(string name)
    {
        return sceneDatas.FindIndex(x => x.n.Equals(name)) >= 0;
    }

    /// <summary>
    /// Counts only the named scenes in sceneDatas; defaultScene is not included.
    /// </summary>
    public int AdditionalScenesCount()
    {
        return sceneDatas.Count;
    }
}
