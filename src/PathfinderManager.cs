/*
 * Maps each zone to a pathfinder by its position in an array. From the editor it asks every editor
 * pathfinder to fill its data, then hands the runtime pathfinder array to waypointsDataBase.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

public class PathfinderManager : MonoBehaviour
{
    public enum WaypointsZone
    {
        Quests,

        Tigers,
        Lions,
        Panthers,

        Outside,

        Zebras,
        Giraffes,
        Rhinos,

        Birds,

        PolarBears,
        Penguins,
        Seals
    }

    private static PathfinderManager instance;

    public static PathfinderManager Instance
    {
        get { return instance; }
        private set { }
    }

    public WaypointsArraySO waypointsDataBase;
    public WaypointPathfinder[] waypointPathfinders;
    public EditorWaypointPathfinder[] editorWaypointPathfinders;

    /// <summary>
    /// The zone's enum value is used directly as the array index, so waypointPathfinders must
    /// follow enum order; for example, Zebras is 5 and reads the sixth element.
    /// </summary>
    public WaypointPathfinder ZonePathfinder(WaypointsZone zone)
    {
        return waypointPathfinders[(int) zone];
    }

    [ContextMenu("Fill all data")]
    public void FillAllData()
    {
        // Each FillData call is wrapped on its own, so an exception from one editor pathfinder is
        // discarded and the rest still run.
        foreach (var wp in editorWaypointPathfinders)
        {
            try
            {
                wp.FillData();
            }
            catch (Exception)
            {
            }
        }

        // The database gets the same array reference, not a copy, so later element changes show
        // through both.
        waypointsDataBase.array = waypointPathfinders;
    }

    private void OnEnable()
    {
    }

    public void OnApplyPrefab()
    {
        // A disabled manager skips filling and leaves the database unchanged.
        if (enabled)
        {
            FillAllData();
            Debug.Log("PathfinderManager Applied!");
        }
    }
}
