/// <summary>
/// ArraySO of WaypointPathfinder entries, which can be created from the Scriptable Objects asset
/// menu.
/// </summary>
[UnityEngine.CreateAssetMenu(menuName = "Scriptable Objects/WaypointsDataBase")]
public class WaypointsArraySO : ArraySO<WaypointPathfinder>
{
}
