/*
 * Character prefab database that also links a waypoint and an emotion database, and keeps a
 * name-sorted list of culling entries for prefabs that have a MovementController.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


[CreateAssetMenu(menuName = "Location/CharacterAssetDataBase")]
public class CharacterAssetDataBase : AssetDataBase<GameObject, AssetBundleGameObject>
{
    [Expanded]
    public WaypointsArraySO waypointsDataBase;
    [Expanded]
    public GameObjectDataBase emotionDataBase;

    [Serializable()]
    public struct CullingItem
    {
        public string name;
        public bool enable;
        public string groupName;
    }

    [SerializeField]
    public List<CullingItem> cullingGroups;

    /// <summary>
    /// Adds one disabled entry for each loaded prefab that has a MovementController and no entry
    /// with the same name yet, using its pathfinder name as the group; existing entries keep their
    /// settings.
    /// </summary>
    void SerializeCullingGroups()
    {
        int count = assetDatas.Count();
        for (int i = 0; i < count; i++)
        {
            var item = assetDatas[i].GetSource();
            
            // Entries whose source is null are skipped.
            if(item == null)
                continue;
            
            var hasSerialized = cullingGroups.FindIndex(x => x.name == item.name) != -1;

            if (hasSerialized == false)
            {
                var moveController = item.GetComponent<MovementController>();
                if (moveController != null)
                {
                    cullingGroups.Add(new CullingItem
                    {
                        name = item.name,
                        enable = false,
                        groupName = moveController.pathfinderName
                    });
                }
            }
        }

        // Sorting by name keeps the list order independent of the database order.
        cullingGroups = cullingGroups.OrderBy(x => x.name).ToList();
    }
}
